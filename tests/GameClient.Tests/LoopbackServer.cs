using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SqlAdapter;

namespace GameClient.Tests
{
    /// <summary>
    /// A server on a 127.0.0.1 port that takes one client at a time, collects the frames it sends
    /// (1 command byte, a 4-byte little-endian payload length, the JSON payload in UTF-16) and sends
    /// the frames scripted as answers to a command.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly BlockingCollection<Tuple<CommandEnum, string>> _frames = new BlockingCollection<Tuple<CommandEnum, string>>();
        private readonly ConcurrentQueue<Tuple<CommandEnum, string>> _received = new ConcurrentQueue<Tuple<CommandEnum, string>>();
        private readonly Dictionary<CommandEnum, List<Tuple<CommandEnum, string>>> _answers = new Dictionary<CommandEnum, List<Tuple<CommandEnum, string>>>();
        private readonly ManualResetEvent _connected = new ManualResetEvent(false);
        private TcpClient _client;
        private netAPP.AppServerClient _appClient;
        private netAPP.LoginServerClient _loginClient;
        private DateTime _appClientHandshakeEnd;

        internal LoopbackServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Receive) { IsBackground = true }.Start();
        }

        internal string Address
        {
            get { return "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// True once the client has gone.
        /// </summary>
        internal bool Closed { get; private set; }

        /// <summary>
        /// The commands of every frame received, in order.
        /// </summary>
        internal CommandEnum[] Commands
        {
            get { return _received.Select(f => f.Item1).ToArray(); }
        }

        /// <summary>
        /// The payload of the first frame of that command received.
        /// </summary>
        internal string Payload(CommandEnum command)
        {
            return _received.First(f => f.Item1 == command).Item2;
        }

        /// <summary>
        /// Scripts an answer: after each frame of command on, the frame command with the data.
        /// </summary>
        internal void Answer(CommandEnum on, CommandEnum command, object data)
        {
            if (!_answers.ContainsKey(on))
            {
                _answers[on] = new List<Tuple<CommandEnum, string>>();
            }
            _answers[on].Add(Tuple.Create(command, JsonConvert.SerializeObject(data)));
        }

        /// <summary>
        /// Sends a frame to the client; split sends the length in two parts, 50 ms apart.
        /// </summary>
        internal void Send(CommandEnum command, string json, bool split = false)
        {
            _connected.WaitOne(3000);
            var payload = Encoding.Unicode.GetBytes(json);
            var stream = _client.GetStream();
            lock (_listener)
            {
                stream.WriteByte((byte)command);
                var length = BitConverter.GetBytes(payload.Length);
                stream.Write(length, 0, split ? 2 : 4);
                if (split)
                {
                    Thread.Sleep(50);
                    stream.Write(length, 2, 2);
                }
                stream.Write(payload, 0, payload.Length);
            }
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
            // Version and Time go out 10 ms apart, each on a send thread of its own, in either order.
            var deadline = DateTime.Now.AddSeconds(3);
            while (!Commands.Contains(CommandEnum.Version) || !Commands.Contains(CommandEnum.Time))
            {
                if (DateTime.Now > deadline)
                {
                    throw new TimeoutException("No handshake arrived.");
                }
                Thread.Sleep(10);
            }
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
                    Closed = false;
                    _connected.Set();
                    try
                    {
                        var reader = new BinaryReader(_client.GetStream());
                        while (true)
                        {
                            var command = (CommandEnum)reader.ReadByte();
                            var length = reader.ReadInt32();
                            var frame = Tuple.Create(command, Encoding.Unicode.GetString(reader.ReadBytes(length)));
                            _received.Enqueue(frame);
                            _frames.Add(frame);
                            List<Tuple<CommandEnum, string>> answers;
                            if (_answers.TryGetValue(command, out answers))
                            {
                                foreach (var answer in answers)
                                {
                                    Send(answer.Item1, answer.Item2);
                                }
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                    Closed = true;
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
