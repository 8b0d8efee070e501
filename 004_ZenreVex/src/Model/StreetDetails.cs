using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Conditions on a street of a filter besides its actions: the board texture the street must
    /// show (a FlopBoard, TurnBoard or RiverBoard mask by the street; 0: any board).
    /// </summary>
    [ProtoContract]
    public class StreetDetails
    {
        [ProtoMember(1)]
        public long BoardMask { get; set; }

        public bool IsDefault()
        {
            return BoardMask == 0;
        }
    }
}
