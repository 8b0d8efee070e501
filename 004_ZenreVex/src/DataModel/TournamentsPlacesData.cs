/*
 * Counts tournament finishing places into buckets and reports each bucket as a percentage of all
 * recorded finishes. AddPlace and GetPlaceCount share one mapping: places 0 to 10 use their own
 * index and anything above 10 falls into index 11. So PlaceCounts must hold at least 12 entries
 * before the first call. Each percentage property divides one bucket by TotalPlaces and rounds to
 * one decimal.
 */
using System;
using Common;

// ReSharper disable once CheckNamespace
namespace ZenreVex.DataModel
{
	public class TournamentsPlacesData
	{
		public int[] PlaceCounts;

		public int TotalPlaces;

		public TournamentsPlacesData AddPlace(int place)
		{
			// A rejected place throws before either counter changes, so neither PlaceCounts nor
			// TotalPlaces moves.
			if (place < 0) throw new ArgumentException($"place can't be {place}");

			// Example: place 14 increments PlaceCounts[11], the same bucket Places11Higher reads,
			// while place 0 gets its own bucket that no property reports.
			PlaceCounts[place < 11 ? place : 11]++;

			TotalPlaces++;

			return this;
		}

		public int GetPlaceCount(int place)
		{
			return PlaceCounts[place < 11 ? place : 11];
		}

		public double Places1st
		{
			get
			{
				// With nothing recorded, 0 is returned instead of the NaN that 0/0 would give.
				// Example: 3 first places out of 8 gives 3 / 8 * 100 = 37.5.
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(1) / TotalPlaces * 100d, 1);
			}
		}
		
		public double Places2st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(2) / TotalPlaces * 100d, 1);
			}
		}

		public double Places3st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(3) / TotalPlaces * 100d, 1);

			}
		}

		public double Places4st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(4) / TotalPlaces * 100d, 1);

			}
		}

		public double Places5st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(5) / TotalPlaces * 100d, 1);

			}
		}

		public double Places6st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(6) / TotalPlaces * 100d, 1);

			}
		}

		public double Places7st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(7) / TotalPlaces * 100d, 1);

			}
		}

		public double Places8st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(8) / TotalPlaces * 100d, 1);

			}
		}

		public double Places9st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(9) / TotalPlaces * 100d, 1);

			}
		}

		public double Places10st
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(10) / TotalPlaces * 100d, 1);

			}
		}

		/// <summary>
		/// Reads the overflow bucket, which holds place 11 together with every higher place.
		/// </summary>
		public double Places11Higher
		{
			get
			{
				if (TotalPlaces == 0) return 0;

				return DoubleExtensions.Rounded((double)GetPlaceCount(11) / TotalPlaces * 100d, 1);
			}
		}
	}
}
