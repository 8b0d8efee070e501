namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content that shows an entity of type T, named by its id.
    /// </summary>
    public interface IMultiEntityContainer<T> where T : MultiEntity
    {
        int EntityId { get; set; }
    }
}
