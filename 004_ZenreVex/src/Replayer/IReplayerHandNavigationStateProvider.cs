/*
 * Exposes the current and last street and whether stepping forward or back is possible.
 * StateUpdated lets listeners re-read these values.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.Replayer;

public interface IReplayerHandNavigationStateProvider
{
    Streets CurrentStreet { get; }
    bool IsNextActionAvailable { get; }
    bool IsPreviousActionAvailable { get; }
    Streets LastStreet { get; }
    
    event Action StateUpdated;
}
