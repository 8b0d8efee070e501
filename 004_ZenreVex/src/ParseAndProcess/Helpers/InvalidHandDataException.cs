/*
 * Signals hand data that is not valid, optionally carrying the Hand it was raised for.
 */
using System;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class InvalidHandDataException : Exception
    {
        private readonly Hand _hand;

        public InvalidHandDataException(string message)
            : base(message) { }

        public InvalidHandDataException(string message, Hand hand)
            : base(message)
        {
            _hand = hand;
        }

        /// <summary>
        /// Null when the message-only constructor was used.
        /// </summary>
        public Hand Hand
        {
            get { return _hand; }
        }
    }
}
