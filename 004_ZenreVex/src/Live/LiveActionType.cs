/*
 * Describes an observed action type, with flags for whether it is known, ambiguous between bet and
 * raise, or guessed from an earlier known state.
 */
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live {
	public struct LiveActionType {
		public ActionTypes? ActionType;
		public bool IsKnown;
		public bool IsUndefinedAmongBetRaise;
		public bool IsGuessedFromPreviousKnownState;

		public bool IsNull { [MethodImpl(MethodImplOptions.NoInlining)] get { return !ActionType.HasValue; } }
		public bool IsFold { [MethodImpl(MethodImplOptions.NoInlining)] get { return ActionType == ActionTypes.Fold; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LiveActionType(ActionTypes? actionType, bool isGuessedFromPreviousKnownState = false) {
			IsKnown = true;
			ActionType = actionType;
			IsUndefinedAmongBetRaise = false;
			IsGuessedFromPreviousKnownState = isGuessedFromPreviousKnownState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() {
			// Bet/raise ambiguity takes precedence over every other flag, then unknown, then the
			// type name, or Null for a known but empty type.
			if (IsUndefinedAmongBetRaise) {
				return "Raise?";
			}
			if (!IsKnown) {
				return "Unknown";
			}
			var text = ActionType?.ToString();
			if (text == null) {
				text = "Null";
			}
			return text;
		}
	}
}
