namespace ZenreVex.Common
{
    /// <summary>
    /// The transport protocol of a LocalIPConnection.
    /// </summary>
    public enum NetworkProtocols
    {
        Tcp,
        Udp
    }
}
