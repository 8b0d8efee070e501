/*
 * Builds an ActionInFilter through chained calls that all edit one ActionInFilter held by the
 * builder. Its starting type is ActionTypes.None. Each property getter and method changes that
 * filter and returns the builder, so setters that touch the same field keep the last value:
 * Villain.Player leaves IsPlayersAction true. Build hands out that same instance rather than a
 * copy, so builder calls made after Build still change the filter already returned.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    public class ActionInFilterBuilder
    {
        /// <summary>
        /// The one filter that every fluent member edits and that Build returns.
        /// </summary>
        private ActionInFilter _res = new ActionInFilter(ActionTypes.None, true);

        /// <summary>
        /// Reading this property has a side effect; the getters below work the same way.
        /// </summary>
        public ActionInFilterBuilder Villain
        {
            get
            {
                _res.IsPlayersAction = false;
                return this;
            }
        }

        public ActionInFilterBuilder Player
        {
            get
            {
                _res.IsPlayersAction = true;
                return this;
            }
        }

        /// <summary>
        /// Passes the pair to AddOrSet on the filter's parameter dictionary, so With can be chained
        /// any number of times.
        /// </summary>
        public ActionInFilterBuilder With(ActionParameters par, double value)
        {
            _res.Pars.AddOrSet(par, value);
            return this;
        }

        public ActionInFilterBuilder Raise
        {
            get { _res.Type = ActionTypes.Raise; return this; }
        }

        public ActionInFilterBuilder Call
        {
            get { _res.Type = ActionTypes.Call; return this; }
        }

        public ActionInFilterBuilder Fold
        {
            get { _res.Type = ActionTypes.Fold; return this; }
        }

        public ActionInFilterBuilder Bet
        {
            get { _res.Type = ActionTypes.Bet; return this; }
        }

        public ActionInFilterBuilder Check
        {
            get { _res.Type = ActionTypes.Check; return this; }
        }

        public ActionInFilterBuilder PlayerId(int id)
        {
            _res.PlayerId = id;

            return this;
        }

        /// <summary>
        /// Returns the live instance rather than a snapshot, so calling Build twice gives the same
        /// object.
        /// </summary>
        public ActionInFilter Build()
        {
            return _res;
        }
    }
}
