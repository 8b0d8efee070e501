namespace ZenreVex.License
{
    /// <summary>
    /// A filter pack the user owns, as listed to the user.
    /// </summary>
    public class PurchasedPackageInfo
    {
        public string Name;
        public bool IsLifetime;
        public int DaysLeft;
    }
}
