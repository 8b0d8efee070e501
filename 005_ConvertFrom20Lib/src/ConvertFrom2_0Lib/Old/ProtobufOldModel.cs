using ProtoBuf.Meta;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The protobuf layout of the 2.0 files that were stored as protobuf: members numbered from 1
    /// in the order given.
    /// </summary>
    public static class ProtobufOldModel
    {
        public static readonly RuntimeTypeModel Model = CreateModel();

        private static RuntimeTypeModel CreateModel()
        {
            var model = RuntimeTypeModel.Create();
            model.Add(typeof(FilterGroup), false).Add("Id", "IsBase", "Name", "Abbreviation", "Description", "Color", "FilterId", "IsWeak");
            return model;
        }
    }
}
