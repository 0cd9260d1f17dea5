/*
 * Exception types for an invalid VCAX cursor position, which carries a message, and for
 * overwriting a VCAX trace.
 */
using System;

namespace ValmemexCommon.Lannerel.Vcax
{
    public class InvalidVcaxFileCursorPositionException : Exception
    {
        public InvalidVcaxFileCursorPositionException(string message) : base(message) { }
    }

    public class AttemptToOverwriteVcaxTraceException : Exception
    {
        public AttemptToOverwriteVcaxTraceException() { }
    }
}
