/*
 * Declares FTP error and send handlers in the sender-plus-args shape, and FileStruct, holding a
 * file's flags, owner, group, size, directory flag, creation time and name.
 */
using System;

namespace FTP
{
    public delegate void FTPErrorEventHandler(object sender, FTPErrorEventArgs e);

    public delegate void FTPSendEventHandler(object sender, FTPSendEventArgs e);

    public struct FileStruct
    {
        public string Flags;
        public string Owner;
        public string Group;
        /// <summary>
        /// Stored as an int, so sizes above int.MaxValue cannot be held.
        /// </summary>
        public int FileSize;
        public bool IsDirectory;
        public DateTime CreateTime;
        public string Name;
    }
}
