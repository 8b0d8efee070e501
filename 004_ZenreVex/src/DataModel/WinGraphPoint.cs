/*
 * Stores one cumulative point on a winnings graph, serialized with protobuf: hand count, money won
 * in total, at showdown and without showdown, all-in EV, the same amounts in big blinds, average
 * table count and time played. Subtracting two points yields a WinGraphVector of the change
 * between them. Add folds a vector or another point into this one in place, and ToVector copies
 * the point back out. Which fields each path copies differs, and the money and hand-count parts of
 * subtraction and point addition run only when App.IsTestMode is set.
 */
using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{

    [ProtoContract]
    public class WinGraphPoint
	{
		[ProtoMember(1)]
		public DateTime Date;

		[ProtoMember(2)]
		public int HandsCount;

		[ProtoMember(3)]
		public double AmountWon;

		[ProtoMember(4)]
		public double AmountWonAtSD;

		[ProtoMember(5)]
		public double AmountWonWithoutSD;

		[ProtoMember(6)]
		public double AllinEV;

		[ProtoMember(7)]
		public double AmountWonInBB;

		[ProtoMember(8)]
		public double AmountWonAtSDInBB;

		[ProtoMember(9)]
		public double AmountWonWithoutSDInBB;

		[ProtoMember(10)]
		public double AllinEVInBB;

		[ProtoMember(11)]
		public double AverageTablesCount;

		[ProtoMember(12)]
		public TimeSpan TimePlayed;

		/// <summary>
		/// Copies hands, money amounts and time from the vector; the big-blind fields and
		/// AverageTablesCount keep their default of zero.
		/// </summary>
		public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
		{
			return new WinGraphPoint
			{
				Date = date,
				HandsCount = vector.HandsCount,
				AmountWon = vector.AmountWon,
				AmountWonAtSD = vector.AmountWonAtSD,
				AmountWonWithoutSD = vector.AmountWonWithoutSD,
				AllinEV = vector.AllinEV,
				TimePlayed = vector.TimePlayed,
			};
		}

		public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
		{
			WinGraphVector vector = default;

			if (App.IsTestMode)
			{
				// Period is point1.Date minus point2.Date, so a later left operand gives a
				// positive span.
				vector = new WinGraphVector
				{
					Period = point1.Date - point2.Date,
					HandsCount = point1.HandsCount - point2.HandsCount,
				};

				vector.AmountWon = point1.AmountWon - point2.AmountWon;
				vector.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
				vector.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
				vector.AllinEV = point1.AllinEV - point2.AllinEV;
			}

			// Big-blind differences and time played are computed in every mode, unlike the fields
			// above.
			vector.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
			vector.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
			vector.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
			vector.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;
			vector.TimePlayed = point1.TimePlayed - point2.TimePlayed;

			return vector;
		}

		/// <summary>
		/// Unlike Add(WinGraphPoint), this updates hands and money amounts in every mode and leaves
		/// the big-blind fields untouched. Example: AmountWon 10 plus a vector with AmountWon 2.5
		/// leaves 12.5.
		/// </summary>
		public WinGraphPoint Add(WinGraphVector vector)
		{
			AmountWon += vector.AmountWon;
			AllinEV += vector.AllinEV;

			HandsCount += vector.HandsCount;
			AmountWonAtSD += vector.AmountWonAtSD;
			AmountWonWithoutSD += vector.AmountWonWithoutSD;
			TimePlayed += vector.TimePlayed;

			return this;
		}

		/// <summary>
		/// Outside test mode only the big-blind amounts and time played grow; hands and money
		/// amounts stay as they were.
		/// </summary>
		public WinGraphPoint Add(WinGraphPoint point)
		{
			if (App.IsTestMode)
			{
				HandsCount += point.HandsCount;
				AmountWon += point.AmountWon;
				AllinEV += point.AllinEV;
				AmountWonAtSD += point.AmountWonAtSD;
				AmountWonWithoutSD += point.AmountWonWithoutSD;
			}

			AmountWonInBB += point.AmountWonInBB;
			AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
			AmountWonAtSDInBB += point.AmountWonAtSDInBB;
			AllinEVInBB += point.AllinEVInBB;

			TimePlayed += point.TimePlayed;

			return this;
		}

		/// <summary>
		/// Copies all money and big-blind amounts, hands and time; Date and AverageTablesCount are
		/// not set on the vector here.
		/// </summary>
		public WinGraphVector ToVector()
		{
			WinGraphVector vector = new WinGraphVector();

			vector.AmountWon = AmountWon;
			vector.AllinEV = AllinEV;

			vector.AmountWonAtSD = AmountWonAtSD;
			vector.AmountWonWithoutSD = AmountWonWithoutSD;
			vector.AllinEVInBB = AllinEVInBB;
			vector.AmountWonInBB = AmountWonInBB;
			vector.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
			vector.AmountWonAtSDInBB = AmountWonAtSDInBB;

			vector.TimePlayed = TimePlayed;

			vector.HandsCount = HandsCount;

			return vector;
		}
	}
}
