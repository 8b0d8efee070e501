/*
 * Receives replayer commands to step actions, jump to a street, reset or skip to the end.
 */
using ZenreVex.Poker;

namespace ZenreVex.Replayer;

public interface IReplayerHandNavigationObserver
{
    void OnNextAction();
    void OnPreviousAction();
    void OnSwitchStreet(Streets street);
    void OnReset();
    void OnSkipToEnd();
}
