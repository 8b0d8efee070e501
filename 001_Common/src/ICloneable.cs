namespace Common
{
    /// <summary>
    /// A typed deep copy: changing the copy leaves the original untouched.
    /// </summary>
    public interface ICloneable<T>
    {
        T Clone();
    }
}
