namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content that shows an entity of type T, named by its id.
    /// </summary>
    public interface IMultiEntityContainer<T> : IMultiEntityContainer where T : MultiEntity
    {
        new int EntityId { get; set; }
    }

    /// <summary>
    /// Content that shows an entity, whatever its type.
    /// </summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; }
    }
}
