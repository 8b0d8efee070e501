using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Offsets the user gave HUD panels by dragging them, as fractions of the table's size, each
    /// kept for the panel's HudDeltaParams.
    /// </summary>
    [ProtoContract]
    public class ConfigHudDeltas : global::Common.SingleFileObject<ConfigHudDeltas>
    {
        public static ConfigHudDeltas I => _instance ?? (_instance = new ConfigHudDeltas().Load());
        private static ConfigHudDeltas _instance;

        [ProtoMember(1)]
        public List<HudUserDelta> HudUserDeltas = new List<HudUserDelta>();

        /// <summary>
        /// The saved offset of the panel; none gives (0, 0).
        /// </summary>
        public Point GetDelta(HudDeltaParams pars)
        {
            var userDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
            return userDelta == null ? new Point() : new Point(userDelta.DeltaX, userDelta.DeltaY);
        }

        /// <summary>
        /// Adds delta to the panel's saved offset.
        /// </summary>
        public void ShiftDelta(HudDeltaParams pars, Point delta)
        {
            var userDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
            if (userDelta == null)
                HudUserDeltas.Add(userDelta = new HudUserDelta { Params = pars });

            userDelta.DeltaX += delta.X;
            userDelta.DeltaY += delta.Y;
        }
    }

    [ProtoContract]
    public class HudUserDelta
    {
        [ProtoMember(1)]
        public HudDeltaParams Params;

        [ProtoMember(2)]
        public double DeltaX;

        [ProtoMember(3)]
        public double DeltaY;

        public bool Hits(HudDeltaParams pars)
        {
            return Params.Equals(pars);
        }
    }
}
