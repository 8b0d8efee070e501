namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A 2.0 object that turns itself into today's object.
    /// </summary>
    public interface IOldConvert<TNew>
    {
        TNew Convert();
    }
}
