namespace ZenreVex.Common
{
    /// <summary>
    /// Content that depends on a filter, named by its id.
    /// </summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}
