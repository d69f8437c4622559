using System;

namespace GalreLor
{
    /// <summary>
    /// Receives the bytes of each card swipe that a reader's read thread reads.
    /// </summary>
    internal delegate void DataReadCallback(byte[] data);

    /// <summary>
    /// Receives the exception that ended a reader's read thread.
    /// </summary>
    internal delegate void ThreadExceptionCallback(Exception e);
}
