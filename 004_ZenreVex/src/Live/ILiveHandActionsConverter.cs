using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    /// <summary>
    /// Turns one hand's live actions into a processed hand.
    /// </summary>
    public interface ILiveHandActionsConverter
    {
        ParseAndProcess.Hand Convert(LiveHandActions liveHandActions);
    }
}
