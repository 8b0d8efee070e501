using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A filter group as 2.0 stored it: protobuf in the layout of ProtobufOldModel.Model.
    /// </summary>
    [Serializable]
    public class FilterGroup
    {
        public int Id;
        public bool IsBase;
        public string Name;
        public string Abbreviation;
        public string Description;
        public string Color;
        public int FilterId;
        public bool IsWeak;
    }
}
