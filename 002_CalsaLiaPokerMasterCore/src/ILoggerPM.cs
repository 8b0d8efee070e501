/*
 * Logging sink for the core, taking warnings and plain messages separately.
 */
namespace CalsaLia.PokerMasterCore
{
    public interface ILoggerPM
    {
        void LogWarning(string message);

        void LogMessage(string message);
    }
}
