// Stand-in for one of the game's servers (not the game's server): it answers Version with the
// version it is sent, Time with its clock's ticks, and otherwise sends the frames of its script.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlAdapter;

namespace GameServer
{
    /// <summary>
    /// One server on a loopback port. Its script part holds "onConnect", the frames sent to each
    /// client that connects, and "answers", the frames sent after a command of that name is
    /// received. A frame is {"command": CommandEnum name, "data": the JSON payload}; on the wire it
    /// is the command byte, the payload length in bytes (BitConverter) and the payload in UTF-16.
    /// </summary>
    internal class ScriptedServer
    {
        private readonly string _name;
        private readonly JObject _script;
        private readonly TcpListener _listener;

        internal ScriptedServer(string name, JObject script, int port)
        {
            _name = name;
            _script = script ?? new JObject();
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        internal void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client = _listener.AcceptTcpClient();
                Console.WriteLine(_name + ": client connected");
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                Stream stream = client.GetStream();
                SendFrames(stream, _script["onConnect"]);
                BinaryReader reader = new BinaryReader(stream);
                while (true)
                {
                    CommandEnum command = (CommandEnum)reader.ReadByte();
                    int length = BitConverter.ToInt32(reader.ReadBytes(4), 0);
                    string data = Encoding.Unicode.GetString(reader.ReadBytes(length));
                    Console.WriteLine(_name + " <- " + command + " " + data);
                    if (command == CommandEnum.Version)
                    {
                        Send(stream, command, data);
                    }
                    else if (command == CommandEnum.Time)
                    {
                        Send(stream, command, JsonConvert.SerializeObject(DateTime.Now.Ticks));
                    }
                    JToken answers = _script["answers"];
                    SendFrames(stream, answers == null ? null : answers[command.ToString()]);
                }
            }
            catch (Exception)
            {
                Console.WriteLine(_name + ": client gone");
            }
            finally
            {
                client.Close();
            }
        }

        private void SendFrames(Stream stream, JToken frames)
        {
            if (frames == null)
            {
                return;
            }
            foreach (JToken frame in frames)
            {
                CommandEnum command = (CommandEnum)Enum.Parse(typeof(CommandEnum), (string)frame["command"]);
                JToken data = frame["data"];
                Send(stream, command, data == null ? "null" : data.ToString(Formatting.None));
            }
        }

        private void Send(Stream stream, CommandEnum command, string json)
        {
            byte[] payload = Encoding.Unicode.GetBytes(json);
            lock (stream)
            {
                stream.WriteByte((byte)command);
                stream.Write(BitConverter.GetBytes(payload.Length), 0, 4);
                stream.Write(payload, 0, payload.Length);
                stream.Flush();
            }
            Console.WriteLine(_name + " -> " + command + " " + (json.Length > 80 ? json.Substring(0, 80) + "…" : json));
        }
    }
}
