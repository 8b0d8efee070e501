using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// Hand.Process failed on this hand; the cause is the inner exception.
    /// </summary>
    public class HandProcessingException : Exception
    {
        public HandProcessingException(Hand hand, Exception inner)
            : base($"Hand {hand.GameNumber} could not be processed: {inner.Message}", inner)
        {
        }
    }
}
