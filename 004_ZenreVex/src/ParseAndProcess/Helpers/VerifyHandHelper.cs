/*
 * Runs three hand checks in a fixed order, letting an exception escape or turning the outcome into
 * a bool.
 */
using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyHandHelper
    {
        /// <summary>
        /// Any exception, not only InvalidHandDataException, becomes false.
        /// </summary>
        public static bool VerifyOrCatch(Hand hand)
        {
            try
            {
                VerifyFinalState(hand);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void VerifyFinalState(Hand hand)
        {
            // Each check throws on failure, so a later check runs only if the earlier ones passed.
            new VerifyActionAfterFoldOrAllin().Verify(hand);

            new VerifyHandActionOnStreet().Verify(hand);

            new VerifyHandActionOrder().Verify(hand);
        }
    }
}
