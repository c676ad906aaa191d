using System;

namespace FTP
{
    /// <summary>
    /// Event data of an FTP send.
    /// </summary>
    public class FTPSendEventArgs : EventArgs
    {
    }
}
