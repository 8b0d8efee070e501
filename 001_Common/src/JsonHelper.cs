using Newtonsoft.Json;

namespace Common
{
    public static class JsonHelper
    {
        /// <summary>
        /// Indented JSON of the object's public members.
        /// </summary>
        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
    }
}
