using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using SqlAdapter;
using UnityEngine;

namespace netAPP
{
    /// <summary>
    /// The socket link to the login server, framed as AppServerClient frames its messages: one
    /// command byte, a 4-byte payload length in bytes, the JSON payload in UTF-16. On connect it
    /// sends the version and the login. The account's character list starts the app client on the
    /// configured character, or opens character creation when the account has none. Answers are
    /// handled on the reader thread; view work goes to MainObjectScript.Update through its flags.
    /// </summary>
    public class LoginServerClient
    {
        /// <summary>
        /// Seconds from one reconnect try to the next.
        /// </summary>
        private const int ReconnectPause = 10;

        public static bool Reconnecting;
        public static bool IsWaitingForNewInstanceConnect;
        public static DateTime TimeForNextReconnect;

        private readonly string _appServerAddress;
        private readonly int _characterNumber;
        private readonly object _sendLock = new object();
        private string _address;
        private TcpClient _tcp;

        /// <param name="appServerAddress">"host:port" of the app server, started on the character.</param>
        /// <param name="characterNumber">Index in the account's character list of the character to play.</param>
        internal LoginServerClient(string appServerAddress, int characterNumber)
        {
            _appServerAddress = appServerAddress;
            _characterNumber = characterNumber;
        }

        public bool CurrentOnlineStatus
        {
            get
            {
                TcpClient tcp = _tcp;
                // A closed client has no socket, and Mono's Connected then throws.
                Socket socket = tcp == null ? null : tcp.Client;
                return socket != null && socket.Connected;
            }
        }

        /// <summary>
        /// True once this client has started the app client.
        /// </summary>
        internal bool IsAppClientStarted { get; private set; }

        /// <summary>
        /// Restarts the connection on the same address; the next try is not before
        /// TimeForNextReconnect.
        /// </summary>
        public static void Reconnect()
        {
            TimeForNextReconnect = DateTime.Now.AddSeconds(ReconnectPause);
            MainController.LoginClient.start(MainController.LoginClient._address);
        }

        /// <summary>
        /// Connects to address ("host:port") on a reader thread of its own, closing the connection
        /// there was. Reconnecting is true until the connect has succeeded or failed.
        /// </summary>
        internal void start(string address)
        {
            stop();
            _address = address;
            Reconnecting = true;
            TcpClient tcp = new TcpClient();
            _tcp = tcp;
            new Thread(() => read(tcp)) { IsBackground = true }.Start();
        }

        internal void stop()
        {
            TcpClient tcp = _tcp;
            if (tcp != null)
            {
                tcp.Close();
            }
        }

        private void read(TcpClient tcp)
        {
            try
            {
                try
                {
                    string[] ipAndPort = _address.Split(':');
                    tcp.Connect(ipAndPort[0], Convert.ToInt32(ipAndPort[1]));
                }
                finally
                {
                    Reconnecting = false;
                }
                send(CommandEnum.Version, DataSource.ServerVersion);
                send(CommandEnum.Login, MainDataModel.Login);
                Stream input = tcp.GetStream();
                byte[] header = new byte[5];
                while (true)
                {
                    ReadExactly(input, header, 5);
                    CommandEnum cmd = (CommandEnum)header[0];
                    int length = BitConverter.ToInt32(header, 1);
                    if (length < 0 || length > 10000000)
                    {
                        throw new IOException("Invalid message length: " + length);
                    }
                    byte[] payload = new byte[length];
                    ReadExactly(input, payload, length);
                    update(cmd, Encoding.Unicode.GetString(payload));
                }
            }
            catch (Exception ex)
            {
                // A failed connect or a closed connection ends the reader; the client is then
                // offline until Reconnect.
                Debug.Log("LOGIN: соединение закрыто: " + ex.Message);
            }
            finally
            {
                tcp.Close();
            }
        }

        private static void ReadExactly(Stream input, byte[] buffer, int count)
        {
            int received = 0;
            while (received < count)
            {
                int chunk = input.Read(buffer, received, count - received);
                if (chunk <= 0)
                {
                    throw new IOException("Connection closed while reading message.");
                }
                received += chunk;
            }
        }

        /// <summary>
        /// Sends one frame at once; a lock keeps the frames of concurrent callers whole and in call
        /// order.
        /// </summary>
        internal void send(CommandEnum cmd, object data)
        {
            try
            {
                byte[] payload = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(data));
                lock (_sendLock)
                {
                    Stream output = _tcp.GetStream();
                    output.WriteByte((byte)cmd);
                    output.Write(BitConverter.GetBytes(payload.Length), 0, 4);
                    output.Write(payload, 0, payload.Length);
                    output.Flush();
                }
            }
            catch (Exception ex)
            {
                MainObjectScript.ExceptionForLogString = "Login.send.error:" + ex.ToString();
            }
        }

        /// <summary>
        /// Enters the game with the character at characterNumber in the account's character list:
        /// starts the app client, which selects that character.
        /// </summary>
        internal void EnterGame(int characterNumber)
        {
            SelectCharacterUIViewLogic.SelectedCharacterNumber = characterNumber;
            IsWaitingForNewInstanceConnect = true;
            MainController.AppServerClient.start(_appServerAddress);
            IsAppClientStarted = true;
            IsWaitingForNewInstanceConnect = false;
        }

        private void update(CommandEnum cmd, string data)
        {
            try
            {
                switch (cmd)
                {
                    case CommandEnum.CharSelection:
                        MainDataModel.CharacterList = JsonConvert.DeserializeObject<List<Character>>(data);
                        // The login is answered: the vote list is asked for.
                        VotingUI.SendUpdateVotingCommand();
                        if (_characterNumber >= 0 && _characterNumber < MainDataModel.CharacterList.Count)
                        {
                            EnterGame(_characterNumber);
                        }
                        else if (MainDataModel.CharacterList.Count == 0)
                        {
                            MainObjectScript.IsNeedCreateCharacter = true;
                        }
                        else
                        {
                            Debug.LogError("LOGIN: нет персонажа с номером " + _characterNumber);
                        }
                        break;

                    case CommandEnum.CharBad:
                        CreateCharacterUIViewLogic.IsFailedCharacterCreate = true;
                        break;

                    case CommandEnum.AddChar:
                        MainDataModel.CharacterList.Add(JsonConvert.DeserializeObject<Character>(data));
                        LoginUIViewLogic.NewStateIsSelectCharacter = true;
                        break;

                    case CommandEnum.FeedBack:
                        MainDataModel.VotingList = JsonConvert.DeserializeObject<List<Feedback>>(data);
                        MainObjectScript.IsNeedVotingUpdate = true;
                        break;

                    case CommandEnum.Version:
                        // The app client checks the version; the login server's echo needs nothing.
                        break;

                    default:
                        Debug.LogError("LOGIN: Нераспознанная команда: " + cmd.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                MainController.AlertList.Add(new AlertData()
                {
                    Title = "Ошибка!",
                    Text = "Ошибка сети с внутренним кодом +" + (int)cmd
                });
                Debug.LogError("LoginClientSwitch: " + ex.ToString());
            }
        }
    }
}
