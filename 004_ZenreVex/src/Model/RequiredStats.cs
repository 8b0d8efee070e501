namespace ZenreVex.Model
{
    /// <summary>
    /// Stats a stats table needs imported with it.
    /// </summary>
    public class RequiredStats
    {
    }
}
