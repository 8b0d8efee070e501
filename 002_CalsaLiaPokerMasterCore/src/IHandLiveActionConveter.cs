using System.Collections.Generic;
using JalriVo;

namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Turns the state messages of one hand into its live actions.
    /// </summary>
    public interface IHandLiveActionConveter<T>
    {
        IEnumerable<ILiveAction> HandleStateChange(T stateChange);
    }
}
