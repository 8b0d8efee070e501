/*
 * Exception that carries only a message, with no data beyond the base Exception.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class InvalidHandLiveDataException : Exception
    {
        public InvalidHandLiveDataException(string msg)
            : base(msg) { }
    }
}
