namespace ZenreVex.Common
{
    /// <summary>
    /// A stored object that can tell whether it still holds only its default values.
    /// </summary>
    public interface IHasIsDefault
    {
        bool IsDefault();
    }
}
