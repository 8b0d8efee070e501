/*
 * Reports the progress of a hand import for display, as a percentage and a details line built from
 * the base class's processed, duplicate and speed counters. A non-positive HandsToImportCount is
 * treated as an unknown total.
 */
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Import;
using ZenreVex.Properties;
using MW = ZenreVex.Properties.MainWindow;

namespace ZenreVex.Import
{
    public class LightImportFromHandsObserver : LightImportObserver
    {
        #region Properties

        public int HandsToImportCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public override double ProgressPercents
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // With no known total this avoids dividing by zero and jumps from 0 to 100 on
                // completion.
                if (HandsToImportCount <= 0)
                    return IsCompleted ? 100 : 0;

                // For example, 50 processed of 200 gives 25.0.
                return HandsProcessedCount * 100.0 / HandsToImportCount;
            }
        }

        public override string ProgressDetails
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The "processed/total" form is used only when a total is known; in both forms the
                // duplicates part interpolates null, which is empty, when there are none.
                if (HandsToImportCount > 0)
                    return $"{HandsProcessedCount}/{HandsToImportCount} {MW.Hands}, {Speed.Rounded(0)} {MW.HandsPerSecond}{(DuplicatesCount > 0 ? ", " + DuplicatesCount + " " + MW.Duplicates : null)}";

                return $"{HandsProcessedCount} {MW.Hands}, {Speed.Rounded(0)} {MW.HandsPerSecond}{(DuplicatesCount > 0 ? ", " + DuplicatesCount + " " + MW.Duplicates : null)}";
            }
        }

        #endregion
    }
}
