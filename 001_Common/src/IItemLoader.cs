namespace Common
{
    /// <summary>
    /// Loads the stored item of a key; null when none is stored.
    /// </summary>
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }
}
