namespace ZenreVex.Common
{
    /// <summary>
    /// Shows the program's loading: what it is doing, and whether the server answers.
    /// </summary>
    public interface ILoadStatusObserver
    {
        void OnStatusChanged(string status);

        void OnConnectionLost();

        void OnReconnected();
    }
}
