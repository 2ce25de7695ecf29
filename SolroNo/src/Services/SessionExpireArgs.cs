/*
 * Event arguments with no fields; raising the event is the only signal.
 */
using System;

namespace SolroNo.Services
{
    public class SessionExpireArgs : EventArgs
    {
        public SessionExpireArgs()
        {
        }
    }
}
