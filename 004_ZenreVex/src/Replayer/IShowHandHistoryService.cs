/*
 * Shows a hand history passed as a string; topMost defaults to false.
 */
namespace ZenreVex.Replayer;

public interface IShowHandHistoryService
{
    void ShowHandHistory(string hh, bool topMost = false);
}
