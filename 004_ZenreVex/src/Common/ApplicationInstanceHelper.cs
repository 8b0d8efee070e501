using System;
using System.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// One running copy of the program: the first holds a named mutex for as long as it runs.
    /// </summary>
    public static class ApplicationInstanceHelper
    {
        private static Mutex _instanceMutex;

        /// <summary>
        /// True when another copy still holds the mutex after waiting the given milliseconds (a
        /// copy that is closing gets that long to go).
        /// </summary>
        public static bool IsAnotherInstanceExisted(int waitMs)
        {
            _instanceMutex = new Mutex(false, "CalsaLia.SingleInstance");
            try
            {
                return !_instanceMutex.WaitOne(waitMs);
            }
            catch (AbandonedMutexException)
            {
                // The other copy ended without releasing it; the mutex is now ours.
                return false;
            }
        }
    }
}
