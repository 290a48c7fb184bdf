// Stand-in for the game's login and app servers (not the game's servers): it speaks the client's
// framing on two loopback ports and sends the frames of a JSON script.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// GameServer &lt;script.json&gt; &lt;login port&gt; &lt;app port&gt;: the login server on the first
    /// port and the app server on the second, both on 127.0.0.1, each playing its part of the
    /// script ("login" and "app"). Runs until the process is stopped.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: GameServer <script.json> <login port> <app port>");
                return 1;
            }
            JObject script = JObject.Parse(File.ReadAllText(args[0]));
            new ScriptedServer("login", (JObject)script["login"], int.Parse(args[1])).Start();
            new ScriptedServer("app", (JObject)script["app"], int.Parse(args[2])).Start();
            Console.WriteLine("GameServer: " + args[0] + ", login 127.0.0.1:" + args[1] + ", app 127.0.0.1:" + args[2]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
