namespace ZenreVex.Model
{
    /// <summary>
    /// Conditions on a street of a filter besides its actions.
    /// </summary>
    public class StreetDetails
    {
    }
}
