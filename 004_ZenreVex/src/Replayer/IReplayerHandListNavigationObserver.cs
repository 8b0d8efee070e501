/*
 * Receives requests to move to the previous or next hand.
 */
namespace ZenreVex.Replayer;

public interface IReplayerHandListNavigationObserver
{
    void OnPreviousHand();
    void OnNextHand();
}
