namespace ZenreVex.Model
{
    /// <summary>
    /// One row of expected actions on a street of a filter.
    /// </summary>
    public class ActionInFilterRow
    {
    }
}
