/*
 * Builds a processed hand from a live action log. The start record seeds the hand and an opening
 * preflop street. Each logged record is then applied in order: a deal opens a new street, a player
 * action is added to the newest street, and shown cards or a summary fill in player data. The
 * finished hand is processed with the registered IRegHelper, or with RegHelper_EveryoneFish when
 * none is registered.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Poker;
using JalriVo;
using JalriVo.LiveActions;
using Common;

namespace ZenreVex.Live
{
    /// <summary>
    /// Converter with which last live hand is processed
    /// </summary>
    public class LiveActionsToHandConverter : ILiveHandActionsConverter, global::Common.IConverter<LiveHandActions, ParseAndProcess.Hand>

    {
        public ParseAndProcess.Hand Convert(LiveHandActions liveHandActions)
        {
            ParseAndProcess.StreetData streetData = null;
            StartHandLive startHandLive = null;
            ParseAndProcess.Hand newHand;

            if (liveHandActions == null)
                throw new ArgumentNullException("liveHandActions");


            // Verify is called before the start record or any action is read.
            liveHandActions.Verify();

            newHand = ParseAndProcess.Hand.FromStartHandLive(startHandLive = liveHandActions.StartHandLive);
            // Preflop is created up front because actions logged before the first deal record have
            // no street of their own; from here on, streetData always refers to the most recently
            // opened street.
            streetData = new ParseAndProcess.StreetData() {Street = Poker.Streets.Preflop};
            newHand.StreetDatas = new List<ParseAndProcess.StreetData> {streetData};

            foreach (var action in liveHandActions.Actions)
            {
                if (action is DealLive)
                {
                    DealLive deal = (DealLive) action;
                    streetData = new ParseAndProcess.StreetData() {Street = deal.Street.ToStreets(), StreetBoardCards = deal.StreetCards.ReadCards()};
                    newHand.StreetDatas.Add(streetData);
                }
                else if (action is JalriVo.ActionLive)
                {
                    JalriVo.ActionLive act = (JalriVo.ActionLive) action;
                    if (!act.Type.HasValue)
                        throw new InvalidOperationException("Action should have type defined");
                    // The action is tagged with the street of the latest deal record. A missing
                    // amount becomes 0, and the seat number is turned into a nickname through the
                    // start record.
                    streetData.Actions.Add(new ParseAndProcess.ActionInHand {Type = act.Type.Value.ToActionTypes(), Amount = act.Amount ?? 0, Nickname = startHandLive.GetNickname(act.SeatNmb), Street = streetData.Street});
                }
                else if (action is ShowedCardsLive)
                {
                    ShowedCardsLive showedCards = (ShowedCardsLive) action;
                    newHand.GetPlayer(showedCards.SeatNmb).PocketCards = showedCards.PoketCards.TryParsePocketCards();
                }
                else if (action is SummaryLive)
                {
                    // A missing pot amount is stored as 0 at showdown. Shown cards in the summary
                    // replace any cards set earlier by a shown-cards record.
                    foreach (SummaryPlayerInfoLive summaryInfo in ((SummaryLive) action).SummaryPlayerInfos)
                    {
                        ParseAndProcess.PlayerInHand player = newHand.GetPlayer(summaryInfo.SeatNmb);
                        player.PotWonAtSd = summaryInfo.PotWon ?? 0;

                        if (summaryInfo.ShownCards != null)
                            player.PocketCards = summaryInfo.ShownCards.TryParsePocketCards();
                    }
                }
            }

            newHand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
            return newHand;
        }
    }
}
