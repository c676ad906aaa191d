/*
 * Carries an exception as event data so FTP error handlers receive the failure; it can be given at
 * construction or set later.
 */
using System;



namespace FTP
{
    public class FTPErrorEventArgs : EventArgs
    {
        private Exception m_Error;
        /// <summary>
        /// With this constructor Error stays null until the setter assigns it.
        /// </summary>
        public FTPErrorEventArgs()
            : base()
        {
        }
        public FTPErrorEventArgs(Exception error)
            : base()
        {
            m_Error = error;
        }
        public Exception Error
        {
            get
            {
                return m_Error;
            }
            set
            {
                m_Error = value;
            }
        }
    }
}
