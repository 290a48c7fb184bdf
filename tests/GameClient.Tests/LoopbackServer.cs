using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SqlAdapter;

namespace GameClient.Tests
{
    /// <summary>
    /// A server on a 127.0.0.1 port that takes one client at a time and collects the frames it sends
    /// (1 command byte, a 4-byte little-endian payload length, the JSON payload in UTF-16).
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly BlockingCollection<Tuple<CommandEnum, string>> _frames = new BlockingCollection<Tuple<CommandEnum, string>>();
        private TcpClient _client;
        private netAPP.AppServerClient _appClient;
        private netAPP.LoginServerClient _loginClient;
        private DateTime _appClientHandshakeEnd;

        internal LoopbackServer()
        {
            _listener.Start();
            new Thread(Receive) { IsBackground = true }.Start();
        }

        internal string Address
        {
            get { return "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Starts the real app client on this server as MainController.AppServerClient and waits
        /// for its handshake (Version, then Time; no login name and no character selected), so
        /// every later frame is the test's own.
        /// </summary>
        internal void ConnectAppClient()
        {
            MainDataModel.Login.Name = string.Empty;
            SelectCharacterUIViewLogic.SelectedCharacterNumber = -1;
            _appClient = new netAPP.AppServerClient();
            MainController.AppServerClient = _appClient;
            _appClient.start(Address);
            Next(CommandEnum.Version);
            Next(CommandEnum.Time);
            _appClientHandshakeEnd = DateTime.Now.AddMilliseconds(700);
        }

        /// <summary>
        /// Starts the real login client on this server as MainController.LoginClient (no app server,
        /// no character) and waits for its Version and Login frames.
        /// </summary>
        internal void ConnectLoginClient()
        {
            netAPP.LoginServerClient.Reconnecting = false;
            _loginClient = new netAPP.LoginServerClient(null, -1);
            MainController.LoginClient = _loginClient;
            _loginClient.start(Address);
            Next(CommandEnum.Version);
            Next(CommandEnum.Login);
        }

        /// <summary>
        /// The JSON payload of the next frame of that command, skipping others; fails after the wait.
        /// </summary>
        internal string Next(CommandEnum command, int timeoutMs = 3000)
        {
            var deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            Tuple<CommandEnum, string> frame;
            while (_frames.TryTake(out frame, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
            {
                if (frame.Item1 == command)
                {
                    return frame.Item2;
                }
            }
            throw new TimeoutException("No " + command + " frame arrived.");
        }

        /// <summary>
        /// Takes the clients one after another (a reconnect comes as a new client) until Dispose.
        /// </summary>
        private void Receive()
        {
            try
            {
                while (true)
                {
                    _client = _listener.AcceptTcpClient();
                    try
                    {
                        var reader = new BinaryReader(_client.GetStream());
                        while (true)
                        {
                            var command = (CommandEnum)reader.ReadByte();
                            var length = reader.ReadInt32();
                            _frames.Add(Tuple.Create(command, Encoding.Unicode.GetString(reader.ReadBytes(length))));
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            if (_appClient != null)
            {
                // The handshake's reader thread still sleeps before its last step: a send of it
                // on a closed socket would leave the client's static send mutex abandoned.
                var wait = _appClientHandshakeEnd - DateTime.Now;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                _appClient.stop();
                MainController.AppServerClient = null;
            }
            if (_loginClient != null)
            {
                _loginClient.stop();
                MainController.LoginClient = null;
            }
            _listener.Stop();
            if (_client != null)
            {
                _client.Close();
            }
        }
    }
}
