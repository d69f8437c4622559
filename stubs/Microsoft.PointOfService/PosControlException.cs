// Stand-in for the POS for .NET SDK (Microsoft.PointOfService), which can't be had here: only the
// members that the GalreLor drivers call, written from those callers.
using System;

namespace Microsoft.PointOfService
{
    public enum ErrorCode
    {
        Failure,
        Extended,
    }

    public class PosControlException : Exception
    {
        public PosControlException(string message, ErrorCode errorCode)
            : this(message, errorCode, 0)
        {
        }

        public PosControlException(string message, ErrorCode errorCode, int errorCodeExtended)
            : base(message)
        {
            this.ErrorCode = errorCode;
            this.ErrorCodeExtended = errorCodeExtended;
        }

        public ErrorCode ErrorCode { get; private set; }

        public int ErrorCodeExtended { get; private set; }
    }
}
