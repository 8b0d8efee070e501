namespace Common
{
    /// <summary>
    /// Turns one kind of object into another.
    /// </summary>
    public interface IConverter<in TFrom, out TTo>
    {
        TTo Convert(TFrom from);
    }
}
