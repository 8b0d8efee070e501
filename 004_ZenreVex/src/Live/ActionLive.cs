/*
 * Represents one player action (player, amount, type) and converts it from a JalriVo.ActionLive
 * and to and from ActionInHand, which identifies the player only by nickname. Equality and hashing
 * both use the amount after Rounded(2), so actions whose amounts match once rounded compare equal
 * and hash alike.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Live {
	public class ActionLive : IEquatable<ActionLive> {
		public PlayerInfo Player;

		public double Amount;
		public ActionTypes Type;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ActionLive FromActionLive(JalriVo.ActionLive actionLive, PlayerInfo player) {
			return new ActionLive {
				Player = player,
				Amount = actionLive.Amount.Value,
				Type = actionLive.Type.Value.ToActionTypes()
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ActionLive FromActionInHand(ActionInHand actionInHand, HandStateLive handState) {
			return new ActionLive {
				Player = handState.PlayersStatesSet.GetPlayerState(actionInHand.Nickname).PlayerInfo,
				Amount = actionInHand.Amount,
				Type = actionInHand.Type
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionInHand ToActionInHand() {
			return new ActionInHand {
				Nickname = Player.Nickname,
				Amount = Amount,
				Type = Type
			};
		}

		#region Equality Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(ActionLive other) {
			if (ReferenceEquals(null, other)) {
				return false;
			}
			if (ReferenceEquals(this, other)) {
				return true;
			}
			// Players are compared with static object.Equals, so two null players match; Type must
			// match exactly.
			return 
				Equals(Player, other.Player) && 
				Amount.Rounded(2).Equals(other.Amount.Rounded(2)) && 
				Type == other.Type;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj) {
			if (ReferenceEquals(null, obj)) {
				return false;
			}
			if (ReferenceEquals(this, obj)) {
				return true;
			}
			// Because of this exact runtime type check, an instance of a subclass never equals a
			// plain ActionLive.
			if (obj.GetType() != this.GetType()) {
				return false;
			}
			return Equals((ActionLive) obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode() {
			// unchecked lets the 397 multiplications wrap on overflow instead of throwing; a null
			// Player contributes 0.
			unchecked {
				var hashCode = (Player != null ? Player.GetHashCode() : 0);
				hashCode = (hashCode*397) ^ Amount.Rounded(2).GetHashCode();
				hashCode = (hashCode*397) ^ (int) Type;
				return hashCode;
			}
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString() => $"{Player} {Type} {Amount}";
	}
}
