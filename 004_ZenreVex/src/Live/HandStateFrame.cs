/*
 * Holds one received HandFrame with the actions and possible actions extracted from it;
 * ExtractedActions must be assigned before AddExtractedAction is called, and null actions are
 * rejected.
 */
using JalriVo;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live {
	public class HandStateFrame  {
		public HandFrame HandFrame;
		public List<ILiveAction> ExtractedActions;
		public PossibleHandActionsSet ExtractedPossibleActions;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddExtractedAction(ILiveAction action) {
			if (action == null) {
				throw new ArgumentNullException(nameof(action));
			}
			ExtractedActions.Add(action);
		}
	}
}
