using System.Text;
using JalriVo.LiveActions;

namespace JalriVo.HandHistoryConverter {
    /// <summary>
    /// Writes one hand's live actions as hand-history text.
    /// </summary>
    public interface ILiveActionHhConverter {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
