/*
 * Holds one player's action in a live hand in nullable fields that may be filled in piece by
 * piece. Verify checks that together they form a complete, consistent action, and Clone copies all
 * five fields into a new instance.
 */
using System;
using JalriVo.Common;

namespace JalriVo {
    public class ActionLive : IVerifiableLiveAction {
        public int SeatNmb;
        public ActionType? Type;
        public bool? IsAllin;
        public double? Amount;
        public double? RaiseAmountDifference;

        /// <summary>
        /// A null or non-positive Amount prints nothing, because comparing null with 0 is false;
        /// the all-in tag appears only when IsAllin is true.
        /// </summary>
        public override string ToString() => $"Seat {SeatNmb}: {Type} {(Amount > 0 ? Amount : null)} {(IsAllin.HasValue && IsAllin.Value ? " AllIn" : null)}";

        public ILiveAction Clone() => new ActionLive {
            SeatNmb = SeatNmb,
            Type = Type,
            IsAllin = IsAllin,
            Amount = Amount,
            RaiseAmountDifference = RaiseAmountDifference
        };

        public void Verify() {
            if (SeatNmb <= 0) {
                throw new InvalidOperationException("Invalid seatNmb " + SeatNmb);
            }

            if (Type == null) {
                throw new InvalidOperationException("Action Type can't be null");
            }

            if (IsAllin == null) {
                throw new InvalidOperationException("IsAllin flag can't be null");
            }

            // Every action other than Fold and Check must carry an amount that is not roughly zero
            // (tolerance 0.0001); a missing Amount also fails here.
            if (Type != ActionType.Fold && Type != ActionType.Check) {
                if (!Amount.HasValue || Amount.Value.IsAlmostEqual(0.0, 0.0001)) {
                    throw new InvalidOperationException($"Invalid action amount of seat {SeatNmb} {Type} \"{Amount}\"");
                }
            }

            // Negative amounts are rejected even for Fold and Check, which otherwise need no
            // amount.
            if (Amount < 0.0) {
                throw new InvalidOperationException($"Invalid action amount of seat {SeatNmb} {Type} \"{Amount}\"");
            }

            if (Type == ActionType.Raise) {
                if (!RaiseAmountDifference.HasValue) {
                    throw new InvalidOperationException("RaiseAmountDiffernce should have non zero value for Raise action");
                }
                if(RaiseAmountDifference.Value.IsAlmostZero()) {
                    throw new InvalidOperationException("RaiseAmountDiffernce should have non zero value for Raise action");
                }
            } 
        }
    }
}
