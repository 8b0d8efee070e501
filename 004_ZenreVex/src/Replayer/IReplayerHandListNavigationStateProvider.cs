/*
 * Tells whether moving to the next or previous hand is possible.
 */
namespace ZenreVex.Replayer;

public interface IReplayerHandListNavigationStateProvider
{
    bool IsNextHandAvailable { get; }
    bool IsPreviousHandAvailable { get; }
}
