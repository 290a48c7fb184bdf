using System;
using SqlAdapter;

namespace netAPP
{
    /// <summary>
    /// The socket link to the login server, framed as AppServerClient frames its messages.
    /// </summary>
    public class LoginServerClient
    {
        public static bool Reconnecting;
        public static bool IsWaitingForNewInstanceConnect;
        public static DateTime TimeForNextReconnect;

        public bool CurrentOnlineStatus;

        public static void Reconnect()
        {
        }

        internal void send(CommandEnum cmd, object data)
        {
        }
    }
}
