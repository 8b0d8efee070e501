namespace ZenreVex.Model
{
    public class Filter : MultiEntity
    {
        public string Name { get; set; }

        /// <summary>
        /// The filter pack the filter comes in, if any.
        /// </summary>
        public string PackId { get; set; }

        public string PackName { get; set; }
    }
}
