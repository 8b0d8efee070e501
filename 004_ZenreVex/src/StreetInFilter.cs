/*
 * Holds one street's filter settings: the street, two flags, details, two action-row lists and two
 * string lists, with no logic of its own.
 */
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;

namespace ZenreVex
{
    public class StreetInFilter
    {
        public Streets Street;
        public bool IsLastStreet;
        public Boolean HasAction;
        public StreetDetails StreetDetails;
        public List<ActionInFilterRow> ActionsCase;
        public List<ActionInFilterRow> ActionsOpp;
        /// <summary>
        /// No field has an initializer, so these lists stay null until a caller assigns them.
        /// </summary>
        public List<String> HitActionHashes;
        public List<String> OppActionHashes;

        public bool CheckOppsIsNotRequired;
    }
}
