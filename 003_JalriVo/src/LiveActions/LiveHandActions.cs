using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo.LiveActions {
    /// <summary>
    /// One hand as a start record and the live actions that followed it, in arrival order.
    /// </summary>
    public class LiveHandActions {
        public StartHandLive StartHandLive;
        public List<ILiveAction> Actions = new List<ILiveAction>();

        public bool IsOmaha => StartHandLive.IsOmaha;

        public void Verify() {
            if (StartHandLive == null) {
                throw new InvalidOperationException("StartHandLive can't be null");
            }

            StartHandLive.Verify();
            foreach (var action in Actions.OfType<IVerifiableLiveAction>()) {
                action.Verify();
            }
        }
    }
}
