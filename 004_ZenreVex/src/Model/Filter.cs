namespace ZenreVex.Model
{
    public class Filter : MultiEntity
    {
        public string Name { get; set; }
    }
}
