/*
 * Serializable summary of one street for a hand plot. It copies the pot, the board and the live
 * player count, then walks the actions in order. Each run of consecutive folds is collapsed into
 * one multiple-folds entry that still keeps each fold. For example, Fold, Fold, Call, Fold becomes
 * a group of two folds, the call, and then a group of one fold.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.DataView
{
	[ProtoContract]
	public class StreetHandPlotInfo
	{
		/// <summary>
		/// The ProtoMember numbers are the serialized field tags. Renumbering them breaks reading
		/// data written earlier.
		/// </summary>
		[ProtoMember(1)] public Streets Street;
		[ProtoMember(2)] public double Pot;
		[ProtoMember(3)] public double PotInBb;
		[ProtoMember(4)] public string Board;
		[ProtoMember(5)] public int PlayersCount;
		[ProtoMember(6)] public List<IActionHandPlotInfo> Actions = new List<IActionHandPlotInfo>();

		public static StreetHandPlotInfo FromStreetData(StreetData streetData)
		{
			var streetHandPlotInfo = new StreetHandPlotInfo
			{
				Street = streetData.Street,
				Pot = streetData.InitialPot,
				PotInBb = streetData.InitialPotInBB,
				PlayersCount = streetData.ActivePlayersCount + streetData.PlayersInAllinCount,
				Board = streetData.BoardCards?.AggregateToStr(x => x.Abbreviation)
			};

			var foldsCount = 0;
			var foldActions = new List<ActionInHand>();

			foreach (var action in streetData.Actions)
			{
				if (action.Type == ActionTypes.Fold)
				{
					foldsCount++;
					foldActions.Add(action);
					continue;
				}

				if (foldsCount > 0)
				{
					streetHandPlotInfo.Actions.Add(new MultipleFoldsActionHandPlotInfo
					{
						FoldsCount = foldsCount,
						FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList()
					});
					// ToList has already copied the folds into the new entry, so clearing the
					// buffer for the next run leaves that entry intact.
					foldActions.Clear();
				}

				streetHandPlotInfo.Actions.Add(SingleActionHandPlotInfo.FromActionInHand(action));

				foldsCount = 0;
			}

			// Folds at the end of the street have no following action to flush them, so they are
			// added here.
			if (foldsCount > 0)
				streetHandPlotInfo.Actions.Add(new MultipleFoldsActionHandPlotInfo
				{
					FoldsCount = foldsCount,
					FoldActions = foldActions.Select(x => SingleActionHandPlotInfo.FromActionInHand(x)).ToList()
				});

			return streetHandPlotInfo;
		}
	}
}
