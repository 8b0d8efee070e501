namespace ZenreVex.Model
{
    /// <summary>
    /// An entity kept many times over, each under its own id (a filter, an expression stat).
    /// </summary>
    public abstract class MultiEntity
    {
        public int Id { get; set; }
    }
}
