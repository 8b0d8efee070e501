namespace ZenreVex.Model
{
    /// <summary>
    /// An entity of a locked pack that goes away, rather than staying locked, when the pack is
    /// not purchased.
    /// </summary>
    public interface IRemovableIfNotPurchased
    {
        bool ShouldBeRemovedIfNotPurchased { get; }
    }
}
