/*
 * Snapshot of one player's state in the current hand, for display. It records the street, the
 * players left, fold and preflop action flags, the display filters the player hit, and stacks at
 * first action in BB and M, both overall and among Vpiped players. Equals compares every field
 * except Player and allows the nullable stacks to differ by up to 1e-6. Log writes the fields to
 * an inspector context by reflection and then lists the filter names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
	public class PlayerDynamicDisplayData : IEquatable<PlayerDynamicDisplayData>
	{
		public NicknameRoom Player;
		public Streets CurrentStreet = Streets.Preflop;
		public int PlayersLeftCount = 0;
		public bool IsFolded = false;
		public bool IsHeroFolded = false;
		public bool OpenRaisedPreflop = false;
		public bool CalledOpenRaisePreflop = false;
		public bool Did3betPreflop = false;
		public bool Called3betPreflop = false;
		public bool IsHeadsUpOnFlop = false;
		public HashSet<int> HitedDisplayFiltersIds = new HashSet<int>();
		public Double? EffStackOnFirstActionInBB = null;
		public Double? EffStackOnFirstActionInM = null;
		public Double? EffStackOnFirstActionAmongVpipedInBB = null;
		public Double? EffStackOnFirstActionAmongVpipedInM = null;

		/// <summary>
		/// other is dereferenced without a check, so it must be non-null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(PlayerDynamicDisplayData other)
		{
			// Equal counts plus containment in both directions make the filter sets match
			// regardless of order. For example, {3,7} and {7,3} are equal, while {3} and {3,7}
			// fail on the count.
			bool isEqual = CurrentStreet == other.CurrentStreet && 
			               PlayersLeftCount == other.PlayersLeftCount && 
			               IsFolded == other.IsFolded && 
			               IsHeroFolded == other.IsHeroFolded &&
			               OpenRaisedPreflop == other.OpenRaisedPreflop &&
			               CalledOpenRaisePreflop == other.CalledOpenRaisePreflop &&
			               Did3betPreflop == other.Did3betPreflop &&
			               Called3betPreflop == other.Called3betPreflop &&
			               IsHeadsUpOnFlop == other.IsHeadsUpOnFlop &&
			               HitedDisplayFiltersIds.Count == other.HitedDisplayFiltersIds.Count &&
			               HitedDisplayFiltersIds.All(x => other.HitedDisplayFiltersIds.Contains(x)) &&
						   other.HitedDisplayFiltersIds.All(x => this.HitedDisplayFiltersIds.Contains(x)) &&
			               EffStackOnFirstActionInBB.IsAlmostEqual(other.EffStackOnFirstActionInBB, 1e-06) &&
			               EffStackOnFirstActionInM.IsAlmostEqual(other.EffStackOnFirstActionInM, 1e-06) &&
			               EffStackOnFirstActionAmongVpipedInBB.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInBB, 1e-06) &&
			               EffStackOnFirstActionAmongVpipedInM.IsAlmostEqual(other.EffStackOnFirstActionAmongVpipedInM, 1e-06);

			return isEqual;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Log(InspectorViewerContext context)
		{
			// Player must be set, since its nickname names the group.
			context.StartGroup(Player.Nickname);
			// GetFields returns the public fields, Player included. Set-typed fields are skipped
			// in the loop and listed separately afterwards.
			var fields = typeof (PlayerDynamicDisplayData).GetFields();
			for (int i = 0; i < fields.Length; i++)
			{
				var field = fields[i];
				if (field.FieldType != typeof (HashSet<int>))
				{
					context.AppendKeyValue(field.Name, field.GetValue(this));
					continue;
				}
			}

			// An empty set gets one line. Otherwise each id is resolved to its Filter entity and
			// that filter's name is printed.
			if (HitedDisplayFiltersIds.Count == 0)
			{
				context.AppendLine("HitedDisplayFiltersIds is empty");
			}
			else
			{
				context.StartGroup("HitedDisplayFiltersIds");
				HitedDisplayFiltersIds.ForEach(x => context.AppendLine(x.GetEntity<Filter>().Name));
			}
		}
	}

}
