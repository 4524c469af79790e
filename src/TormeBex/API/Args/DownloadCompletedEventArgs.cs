using System;
using System.IO;

namespace TormeBex.API.Args
{
    /// <summary>
    /// The result of one download or post: the stream it filled, whether it succeeded, and the
    /// error that stopped it, if any.
    /// </summary>
    internal class DownloadCompletedEventArgs : EventArgs
    {
        public DownloadCompletedEventArgs(Stream stream, bool success)
        {
            Stream = stream;
            Success = success;
        }

        public DownloadCompletedEventArgs(Stream stream, Exception error)
        {
            Stream = stream;
            Error = error;
        }

        public Stream Stream { get; }

        public bool Success { get; }

        public Exception Error { get; }
    }
}
