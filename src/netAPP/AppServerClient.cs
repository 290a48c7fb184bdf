/*
 * Keeps one TCP connection to a game server and turns its binary frames into changes of the
 * client's shared game state. start creates the socket and a reader thread. That thread connects,
 * runs the login sequence in autorisation, then loops reading frames and passes each to update. A
 * frame is one command byte, a 4-byte length and a UTF-16 JSON payload. update decodes the payload
 * per command, writes MainDataModel and controller statics, raises view NeedUpdate flags and
 * queues hangar platform states through SetHangarStates. Outgoing messages use the same layout:
 * send gives each its own thread, a static mutex keeps frames whole, and stop ends the reader by
 * clearing work and closing the socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using CommandEnum = SqlAdapter.CommandEnum;
using Ship = SqlAdapter.Ship;
using ModulesWithTarget = SqlAdapter.ModulesWithTarget;

namespace netAPP
{
    public class AppServerClient
    {
        /// <summary>
        /// Picks which sequence of hangar states SetHangarStates queues on a platform. AfterLogin
        /// is used when a station scene is set up after character selection or from the
        /// neighbouring-hangar list. Dock and Undock are used when a ship enters or leaves.
        /// ShipChange is used when the ship in a hangar is swapped.
        /// </summary>
        private enum DockUpdateType
        {
            AfterLogin, 
            Dock, 
            Undock, 
            ShipChange
        }

        public string t;
        /// <summary>
        /// One process-wide lock for all outgoing frames. It is static, so every instance of this
        /// class writes under the same lock.
        /// </summary>
        public static Mutex mtx = new Mutex();
        /// <summary>
        /// Loop flag of the reader thread, checked once per frame before the next read, so clearing
        /// it ends the loop only after the current frame. start sets it back to true for each new
        /// reader.
        /// </summary>
        internal bool work = true;
        private string _ip;
        private string primary_login_server;
        private string secondary_login_server;
        /// <summary>
        /// The thread running read. start aborts the previous one before it makes a new one.
        /// </summary>
        private Thread ThreadRead;
		protected System.Threading.Thread reader;
		/// <summary>
		/// Null until start runs. Connected, stop and Dispose use it with no null check, so start
		/// must come first.
		/// </summary>
		protected TcpClient tcp;
		/// <summary>
		/// Set together with output in connect, both from tcp.GetStream(). read only uses input and
		/// _send only uses output.
		/// </summary>
		private Stream input;
		private Stream output;
        /// <summary>
        /// Holds each incoming frame: the 4 length bytes land at index 0, then the payload
        /// overwrites them from index 0. Its 10,000,000 bytes are also the largest payload read
        /// accepts.
        /// </summary>
        private byte[] ReadBuffer = new byte[10000000];
        /// <summary>
        /// Payload bytes of the message being written. Send threads share this field, and it is
        /// only set and used while mtx is held.
        /// </summary>
        private byte[] WriteBuffer;

        /// <summary>
        /// Passes on the socket's own Connected flag. It throws a NullReferenceException if start
        /// has not created tcp yet.
        /// </summary>
        public bool Connected
        {
            get { return tcp.Connected; }
        }

        /// <summary>
        /// Points the client at a "host:port" address and starts a fresh reader thread; no
        /// connection is made here, as the new thread's read loop calls connect. When a socket
        /// already exists, the old reader is taken down first: work is cleared, the socket closed
        /// and the thread aborted. Then 100 ms pass before the new socket and thread are made.
        /// </summary>
        public void start(string ip)
        {
            if (tcp != null)
            {
                work = false;
                tcp.Close();
                ThreadRead.Abort();
                Thread.Sleep(100);
            }

            // The address is only split in connect, so a malformed value does not fail here. It
            // fails there, where the exception is swallowed.
            _ip = ip;
            tcp = new TcpClient();
            work = true;
            ThreadRead = new Thread(new ThreadStart(this.read));
            ThreadRead.Start();
        }

        //подключиться к серверу, установить соединение
		private void connect()
		{
            // Splits _ip at ':' into host and port, so "name:7000" connects to host "name" on port
            // 7000. Every failure is swallowed, such as a missing port, a non-numeric port or a
            // refused connection. read keeps calling connect, with no pause, while tcp.Connected
            // is false. On success the login sequence runs at once, before read takes its first
            // frame.
            try
            {
                string[] IpAndPort = _ip.Split(':');
                tcp.Connect(IpAndPort[0], Convert.ToInt32(IpAndPort[1]));
                input = tcp.GetStream();
                output = tcp.GetStream();
                autorisation();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Has the shape of an SslStream certificate callback. It accepts a server certificate only
        /// when the policy check reported no errors, so a name mismatch, a chain problem or a
        /// missing certificate each lead to false.
        /// </summary>
        private static bool VerifyServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Body of the reader thread. Each pass makes sure the socket is connected, then reads one
        /// frame and passes command and text to update on this same thread. So a frame is fully
        /// handled before the next is read, and a slow handler delays every later frame. Any
        /// exception that reaches the outer catch ends the loop and the thread without a trace;
        /// only start makes a new reader. That covers stream errors, a bad length and errors
        /// escaping update.
        /// </summary>
        private void read()
        {
            try
            {
                while (work)
                {
                    // Each pass that finds the socket disconnected reconnects, and every success
                    // sends the whole login sequence again.
                    while (!tcp.Connected)
                    {
                        connect();
                    }
                    //первый байт определяет комманду
                    input.Read(ReadBuffer, 0, 1);
                    // The byte is cast to CommandEnum as it is. A value with no case in update
                    // reaches its default branch and is only logged.
                    CommandEnum cmd = (CommandEnum)ReadBuffer[0];
                    //следующие 4 байта (0 - 3) в бинарном массиве описывают длинну данных
                    int size = input.Read(ReadBuffer, 0, 4);
                    // The 4 bytes may come in more than one read: each read goes on after the
                    // bytes already read.
                    while (size != 4)
                    {
                        int chunk = input.Read(ReadBuffer, size, 4 - size);
                        if (chunk <= 0)
                        {
                            throw new IOException("Connection closed while reading message.");
                        }
                        size += chunk;
                    }
                    // BitConverter reads the length in the machine's byte order, the same order
                    // _send writes with BitConverter.GetBytes. On a little-endian machine the
                    // bytes 10 00 00 00 give 16, meaning 8 UTF-16 characters follow.
                    int length = BitConverter.ToInt32(ReadBuffer, 0);
                    // A negative length, or one above the buffer size, would take the payload
                    // reads out of range. Such a length ends the reader with an IOException
                    // instead.
                    if (length < 0 || length > ReadBuffer.Length)
                    {
                        throw new IOException("Invalid message length: " + length);
                    }
                    // recived counts payload bytes so far and is also the write offset into
                    // ReadBuffer, so chunks land back to back from index 0.
                    int recived = 0;
                    int left = length;
                    //в цикле до тех пор, пока не будут прочитаны все байты устанавливаем длину данных во временном бинарном массиве
                    while (recived != length)
                    {
                        // left is recomputed each pass so a read never asks for more than the
                        // frame still holds. Asking for more could consume the start of the next
                        // frame.
                        left = length - recived;
                        int chunk = input.Read(ReadBuffer, recived, left);
                        if (chunk <= 0)
                        {
                            throw new IOException("Connection closed while reading message.");
                        }
                        recived += chunk;
                        if (recived != length)
                        {
                            // The 10 ms pause comes only after a read that left part of the
                            // payload unread; a payload that arrives in one read goes on at once.
                            Thread.Sleep(10);
                        }
                    }
                    // Encoding.Unicode is UTF-16 little-endian with two bytes per character, the
                    // same encoding _send uses. A payload of 8 bytes decodes to 4 characters.
                    string data = Encoding.Unicode.GetString(ReadBuffer, 0, length);

                    // update runs here on the reader thread, not on Unity's main thread. Its cases
                    // therefore write shared fields and flags.
                    this.update(cmd, data);
                }
            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// Pairs a command with its not yet serialized data, so both fit through the single object
        /// argument that Thread.Start hands to _send.
        /// </summary>
        class message
        {
            public CommandEnum cmd;
            public object data;

            public message(CommandEnum cmd, object data)
            {
                this.cmd = cmd;
                this.data = data;
            }
        }

        /// <summary>
        /// Returns at once, and serializing and writing happen on a new thread per call. Two sends
        /// made one after the other are therefore not held to call order on the wire: whichever
        /// thread takes mtx first writes first. A failure is never reported to the caller; it only
        /// reaches MainObjectScript.ExceptionForLogString.
        /// </summary>
        internal void send(CommandEnum cmd, object data)
        {
            new System.Threading.Thread(_send).Start(new message(cmd, data));
        }
        //отправка заданной команды и данных в качестве байт-массива
        void _send(object parametr)
        {
            // _send runs either as a thread body started by send or directly from update's error
            // handler. That is why it takes an object and casts it.
            message data = (message)parametr;
            try
            {
                // The static mutex keeps the command byte, the length and the payload of one
                // message together on the stream. Without it, frames from concurrent send threads
                // could interleave. Being static, it is shared by every instance of this class.
                // It is released even when a write fails: a mutex left held by an ended thread
                // makes every later send of every instance fail as abandoned.
                mtx.WaitOne();
                try
                {
                    //отправка одного байта - комманды, отправляемой на сервер
                    output.WriteByte((byte)data.cmd);
                    //сериализованные в json данные становятся байт-массивом и записываются в поток
                    string serilizedata = JsonConvert.SerializeObject(data.data);
                    // With data "ok", the JSON text is "\"ok\"": 4 characters, 8 UTF-16 bytes. The
                    // frame is the command byte, 8 as 4 length bytes, then the 8 payload bytes, 13
                    // bytes in all.
                    WriteBuffer = Encoding.Unicode.GetBytes(serilizedata);
                    output.Write(BitConverter.GetBytes(WriteBuffer.Length), 0, 4);
                    output.Write(WriteBuffer, 0, WriteBuffer.Length);
                    output.Flush();
                }
                finally
                {
                    mtx.ReleaseMutex();
                }
            }catch(Exception ex)
            {
                // Only the last failure is kept, since each one overwrites this string.
                MainObjectScript.ExceptionForLogString = "Client.send.error:" + ex.ToString();
            }
        }

        /// <summary>
        /// Login sequence that connect runs on every successful connection. It sends a version
        /// check and a server time request, then login and character choice when the client already
        /// has them. Each send starts its own thread, so wire order depends on which thread takes
        /// the mutex first; the 10 ms and 250 ms sleeps put time between the starts. Replies are
        /// not awaited here; read only starts reading them after this returns, so they wait in the
        /// socket.
        /// </summary>
        public void autorisation()
        {
            send(CommandEnum.Version, SqlAdapter.DataSource.ServerVersion);
            Thread.Sleep(10);
            ServerTime.SendRequest();
            Thread.Sleep(250);
            // Login is skipped when the stored name is the empty string. Such a connection then
            // sends only the version and the time request.
            if (MainDataModel.Login.Name != string.Empty)
            {
                send(CommandEnum.Login, MainDataModel.Login);
            }
            Thread.Sleep(250);
            // SelectedCharacterNumber indexes CharacterList. A value of -1 or less means no choice
            // was made, which is logged as an error instead of sent.
            if (SelectCharacterUIViewLogic.SelectedCharacterNumber > -1)
                send(CommandEnum.CharSelection, MainDataModel.CharacterList[SelectCharacterUIViewLogic.SelectedCharacterNumber].Name);
            else
                Debug.LogError("ОШИБКА ВЫБОРА ПЕРСОНАЖА.");
        }

        /// <summary>
        /// Ends the client. The reader loop sees work false before its next frame, and closing the
        /// socket makes a pending blocking read throw, which the reader's outer catch turns into a
        /// quiet exit. update calls this from the reader thread itself, on Exit and in both of its
        /// error handlers.
        /// </summary>
        public void stop()
        {
            work = false;
            Dispose();
        }

        /// <summary>
        /// Only closes the socket; unlike start, it does not abort the reader thread.
        /// </summary>
        private void Dispose()
        {
            tcp.Close();
        }

        //Switch для серверных ответов: CharSelection, Credits, AddChar, UpdateStandingWithChar, DelChar, Resurrection,
        //GetRating, GetCharacterShipsOnStation, GetContactList, AddToMyContactList, GetMySkills, GetMyLearningSkills,
        //GetMyProductionSchemes, GetUserProductionOnLines, GetCurrentStationProductionLines, Time, Error, Version, Ping,
        //Exit, Move, JumpS, Jump, JumpExit, ChangeInstanse, DockOk, DockBad, MainShipValue, ОtherShipValue,
        //MainShipEquipment, ОtherShipEquipment, GetCargo, GetCurrentShip, TargetOn, TargetOff, UnDockOk, UnDockBad,
        //StationGetInformation, StationGetStock, ShipChange, HangarShipGet, GetHangarAroundShips, GetDialog, GetAllMyMissions,
        //GetAgentsByStation, GetPassengersOnShip, GaloMarketGetItem, GaloMarketGetOrders, GaloMarketGetCharacterGoods,
        //GaloMarketGetCharacterOrders, MailAll, SMS, GetNews, Spawn, UpdateDrone, RemoveDrone, GetWrecks, AddWreck,
        //GetWreckForLoot, GetContainers, AddOrUpdateContainer, GetContainerForLoot, DeleteContainer, GetAsteroids, 
        //Asteroid, PartOfAsteroid
        private void update(CommandEnum cmd, string data)
        {
            // Dispatches one frame. Each case deserializes the JSON text into the type that
            // command carries and stores it in MainDataModel or a controller's static field. Views
            // are then signalled through NeedUpdate flags and hangar platforms through queued
            // states. A NotSupportedException stops the client with an unsupported-feature alert.
            // Any other exception stops it too, after an alert with the command number, logs of
            // the command and raw data, and a FeedBack frame.
            try
            {
                switch (cmd) 
                {
                    case CommandEnum.CharSelection:
                        // The wallet is held apart from CurrentCharacter. Credits frames later
                        // overwrite only MainDataModel.Wallet.
                        MainDataModel.CurrentCharacter = JsonConvert.DeserializeObject<SqlAdapter.Character>(data);
                        MainDataModel.Wallet = MainDataModel.CurrentCharacter.Wallet;
                        // The player ship is built only when none exists, so a CharSelection that
                        // arrives after a reconnect keeps the existing one. A non-empty route is
                        // then rebuilt towards its last waypoint.
                        if (MainDataModel.PlayerShip == null)
                        {
                            MainDataModel.PlayerShip = new ShipBasic(MainDataModel.CurrentCharacter.CurrentShip, MainDataModel.CurrentCharacter);
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            MainObjectScript.CreatePlayerShip = true;
                            if (MainController.Route.Count > 0)
                                MainController.Route = PathFinderHelper.GetNewRoute(MainController.Route[MainController.Route.Count - 1]);
                        }
                        // In station, the scene is reloaded, the own platform gets the AfterLogin
                        // states with the player flag, and the three platforms are numbered around
                        // the ship's hangar. In space, only the InstPlatformPositionN state is
                        // queued on the own platform.
                        if (MainDataModel.CurrentCharacter.InStation)
                        {
                            MainObjectScript.ReloadLocation = true;
                            SetHangarStates(ref MainObjectScript.YourDockPlatform, DockUpdateType.AfterLogin, true);
                            UpdateHangarText(MainDataModel.PlayerShip.HangarNumber);
                        }
                        else
                            MainObjectScript.YourDockPlatform.AddStateToList(SqlAdapter.HangarState.InstPlatformPositionN);
                        break;

                    case CommandEnum.Credits:
                        // The payload is a bare JSON integer that replaces the wallet amount.
                        MainDataModel.Wallet = JsonConvert.DeserializeObject<int>(data);
                        break;

                    case CommandEnum.AddChar:
                        // The new character's ship joins Ships like any other visible ship; the
                        // name is only logged.
                        SqlAdapter.Character newChar = JsonConvert.DeserializeObject<SqlAdapter.Character>(data);
                        Debug.Log(newChar.Name);
                        ShipBasic ship = new ShipBasic(newChar.CurrentShip, newChar);
                        MainDataModel.Ships.Add(ship);
                        break;

                    case CommandEnum.UpdateStandingWithChar:
                        // Expected layout: [0] character name, [1] ship name, [2] standing, [3]
                        // SpaceObjectType name, [4] drone slot. For example, ["pilot", "hull",
                        // "-3", "Drone", "2"] sets standing -3 on the drone in slot 2 of ship
                        // "hull" of "pilot". A list of another length, a standing that is not an
                        // integer, or any other type name changes nothing.
                        List<string> standing = JsonConvert.DeserializeObject<List<string>>(data);
                        int currentStanding;
                        if(standing.Count == 5)
                        {
                            if(int.TryParse(standing[2], out currentStanding))
                            {
                                if (standing[3] == SqlAdapter.SpaceObjectType.PlayerShip.ToString() ||
                                    standing[3] == SqlAdapter.SpaceObjectType.MobShip.ToString())
                                {
                                    // Ships are matched on character and ship name together. A
                                    // missing ship is ignored.
                                    ShipBasic currentShip = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == standing[0] && item.ShipName == standing[1]);
                                    if (currentShip != null)
                                        currentShip.StandingForPlayer = currentStanding;
                                }
                                else if (standing[3] == SqlAdapter.SpaceObjectType.Drone.ToString())
                                {
                                    int droneId;
                                    if (int.TryParse(standing[4], out droneId))
                                    {
                                        SqlAdapter.Drone currentDrone = MainDataModel.Drones.FirstOrDefault(
                                            d =>
                                            d.CharacterName == standing[0] && d.ShipName == standing[1] &&
                                            d.IdOfDroneForCurrentShip == droneId);
                                        if (currentDrone != null)
                                            currentDrone.StandingForPlayer = currentStanding;
                                    }
                                }
                            }
                        }
                        break;

                    case CommandEnum.DelChar:
                        Debug.Log("del char");
                        string characterName = JsonConvert.DeserializeObject<string>(data);
                            // The ship is not removed here: "#remove_#" is appended to its
                            // CharacterName, so it no longer matches lookups by character name in
                            // this switch. Only the first ship of that character is marked.
                            // RemoveDrone and DeleteContainer mark their objects the same way.
                            ShipBasic ms = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == characterName);
                            if (ms != null)
                                ms.CharacterName += "#remove_#";
                        break;

                    case CommandEnum.Resurrection:
                        // A negative value is used as the timer as it is. Otherwise it is an
                        // absolute tick count turned into whole seconds from now. For example,
                        // 300,000,000 ticks after the current time gives 300,000,000 / 10,000,000
                        // = 30 seconds.
                        LifeSavingUIViewLogic.TimeOfLifeSaving = JsonConvert.DeserializeObject<long>(data);
                        Debug.Log("Resurrection" + LifeSavingUIViewLogic.TimeOfLifeSaving);
                        if (LifeSavingUIViewLogic.TimeOfLifeSaving < 0)
                            LifeSavingUIViewLogic.LifeSavingTimerPlus = (int)LifeSavingUIViewLogic.TimeOfLifeSaving;
                        else
                            LifeSavingUIViewLogic.LifeSavingTimerPlus = (int)((LifeSavingUIViewLogic.TimeOfLifeSaving - MainController.GetCurrentTimeTicks()) / TimeSpan.TicksPerSecond);
                        break;

                    case CommandEnum.GetRating:
                        MainDataModel.RatingList = JsonConvert.DeserializeObject<List<SqlAdapter.Rating>>(data);
                        break;

                    case CommandEnum.GetCharacterShipsOnStation:
                        // ShipsOnStation is replaced by a new list, not merged. Each ship is given
                        // a Character object that carries only its Name, since the frame holds
                        // ships only.
                        List<SqlAdapter.Ship> ships = JsonConvert.DeserializeObject<List<SqlAdapter.Ship>>(data);
                        MainDataModel.ShipsOnStation = new List<ShipBasic>();
                        foreach (SqlAdapter.Ship s in ships)
                        {
                            MainDataModel.ShipsOnStation.Add(new ShipBasic(s, new SqlAdapter.Character() {Name = s.CharacterName}));
                        }
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetContactList:
                        MainDataModel.Contacts = JsonConvert.DeserializeObject<List<SqlAdapter.Contact>>(data);
                        break;

                    case CommandEnum.AddToMyContactList:
                        SqlAdapter.MyContacts contact = JsonConvert.DeserializeObject<SqlAdapter.MyContacts>(data);
                        // The contact is looked up in MyContactsList, matching ContactName against
                        // CharacterName. This frame only ever sets IsOnline to true; a name not in
                        // the list is logged as an error.
                        SqlAdapter.Contact currentContact =
                            MainDataModel.MyContactsList.FirstOrDefault( c => c.CharacterName == contact.ContactName);
                        if (currentContact != null)
                        {
                            currentContact.IsOnline = true;
                        }
                        else
                        {
                            Debug.LogError("contact not found on contact list");
                        }
                        break;

                    case CommandEnum.GetMySkills:
                        // Like several other replies, this one adds 1 to the loading screen's
                        // LoadingState. The cast throws if LoadingView is not a LoadingUI, and
                        // that goes to the generic handler, which stops the client.
                        MainDataModel.UserSkills = JsonConvert.DeserializeObject<List<SqlAdapter.UserSkill>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetMyLearningSkills:
                        MainDataModel.CurrentLearningUserSkills = JsonConvert.DeserializeObject<List<SqlAdapter.LearningSkill>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetMyProductionSchemes:
                        MainDataModel.UserProductionSchemes = JsonConvert.DeserializeObject<List<SqlAdapter.UserProductionScheme>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetUserProductionOnLines:
                        MainDataModel.UserCurrentProduction = JsonConvert.DeserializeObject<List<SqlAdapter.CurrentProduction>>(data);
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetCurrentStationProductionLines:
                        MainDataModel.CurrentStationSelectedLinesByType = JsonConvert.DeserializeObject<SqlAdapter.ProductionLine>(data);
                        break;

                    case CommandEnum.Time:
                        // Hands the server's long value to ServerTime, the reply to the
                        // ServerTime.SendRequest made in autorisation.
                        ServerTime.SetResponse(JsonConvert.DeserializeObject<long>(data));
                        break;

                    case CommandEnum.Error:
                        // A server error only becomes an alert; the connection stays open.
                        MainController.AlertList.Add(new AlertData() { Title = "Ошибка сервера", Text = JsonConvert.DeserializeObject<string>(data) });
                        break;

                    case CommandEnum.Version:
                        string serverVersion = JsonConvert.DeserializeObject<string>(data);
                        // Any difference in the version string marks the client invalid, not only
                        // an older version. The alert's first button runs MainObjectScript.Exit,
                        // and the connection is not closed here.
                        if (SqlAdapter.DataSource.ServerVersion != serverVersion)
                        {
                            MainController.IsValidVersion = false;
                            MainController.AlertList.Add(new AlertData()
                            {
                                Title = "Устаревшая версия клиента",
                                Text = "Необходимо обновить версию клиента до " + serverVersion + ".",
                                FirstButtonAction = MainObjectScript.Exit
                            });
                        }
                        else
                        {
                            MainController.IsValidVersion = true;
                        }
                        break;

                    case CommandEnum.Ping:
                        Debug.Log(JsonConvert.DeserializeObject<string>(data));
                        break;

                    case CommandEnum.Exit:
                        Debug.Log(";");
                        // stop runs on the reader thread here, so the loop ends after this frame
                        // instead of reading another.
                        stop();
                        break;

                    case CommandEnum.Move:
                        // ObjectType picks the lookup: ships by character name, plus ship name for
                        // other pilots, and drones by ship id and slot. Types other than
                        // PlayerShip, MobShip and Drone are ignored. A null destination, as a JSON
                        // null payload gives, is only logged.
                        SetNewDest newDest = JsonConvert.DeserializeObject<SetNewDest>(data);
                        if (newDest != null)
                        {
                            switch (newDest.ObjectType)
                            {
                                case SqlAdapter.SpaceObjectType.PlayerShip:
                                case SqlAdapter.SpaceObjectType.MobShip:
                                    // The own ship is matched on character name alone, before
                                    // Ships is searched.
                                    if (MainDataModel.PlayerShip != null &&
                                        MainDataModel.PlayerShip.CharacterName == newDest.Character)
                                    {
                                        MainDataModel.PlayerShip.Move.NewDest = newDest;
                                    }
                                    else
                                    {
                                        ShipBasic movableShip = MainDataModel.Ships.FirstOrDefault(
                                            item => (item.CharacterName == newDest.Character) && (item.ShipName == newDest.ShipName));
                                        if (movableShip != null)
                                        {
                                            movableShip.Move.NewDest = newDest;
                                            // A ship already warping is put back to the
                                            // Jump4_NewJump state along with the new destination.
                                            if(movableShip.Move.IsWarping)
                                            {
                                                movableShip.Move.IsWarping = true;
                                                movableShip.Move.WarpingState = WarpingState.Jump4_NewJump;
                                            }
                                        }
                                        else
                                            if (movableShip == null)
                                            {
                                                Debug.LogError("BOT_MOVE_SHIP_NULL (" + newDest.Character + ")");
                                            }
                                    }
                                    break;
                                case SqlAdapter.SpaceObjectType.Drone:
                                    int slotId;
                                    // The drone's slot number arrives in the Character field. When
                                    // it does not parse, the error is logged, and TryParse leaves
                                    // slotId at 0, so the lookup goes on with slot 0.
                                    if (!int.TryParse(newDest.Character, out slotId))
                                    {
                                        Debug.LogError("ошибка парсера для дронов");
                                    }
                                    SqlAdapter.Drone droneShip = MainDataModel.Drones.FirstOrDefault(d =>
                                    (d.ShipId == newDest.ObjectId) && (d.IdOfDroneForCurrentShip == slotId));
                                    if (droneShip != null)
                                        droneShip.Move.NewDest = newDest;
                                    else
                                        if (droneShip == null)
                                        {
                                            Debug.LogError("drone_MOVE_SHIP_NULL (" + newDest.ObjectId + ")");
                                        }
                                    break;
                            }
                        }
                        else
                        {
                            Debug.LogError("сообщить о данной ситуации !!!dest null");
                        }
                        break;

                    case CommandEnum.JumpS:
                        // Payload: [0] character name, [1] ship name. For the own character the
                        // current destination is marked warping and the state set to
                        // Jump4_NewJump; another pilot's ship only gets IsWarping. Jump and
                        // JumpExit follow the same pattern with Jump1_Start and Jump7_StartExit.
                        List<string> jumpS = JsonConvert.DeserializeObject<List<string>>(data);
                        if (MainDataModel.CurrentCharacter.Name == jumpS[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump4_NewJump;
                        }
                        else
                        {
                            ShipBasic badShip = MainDataModel.Ships.FirstOrDefault(
                                item => (item.CharacterName == jumpS[0]) && (item.ShipName == jumpS[1]));
                            // A ship that this client does not hold has nothing to move.
                            if (badShip != null)
                                badShip.Move.IsWarping = true;
                        }
                        // A non-empty route is rebuilt towards its last waypoint after every
                        // JumpS, whoever jumped.
                        if (MainController.Route.Count > 0)
                            MainController.Route = PathFinderHelper.GetNewRoute(MainController.Route[MainController.Route.Count - 1]);
                        break;

                    case CommandEnum.Jump:
                        List<string> jump = JsonConvert.DeserializeObject<List<string>>(data);
                        if (MainDataModel.CurrentCharacter.Name == jump[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump1_Start;
                            // Only the start of our own jump also flags the in-space view.
                            ViewGlobalController.InSpaceView.NeedUpdate = true;
                        }
                        else
                        {
                            ShipBasic badShip = MainDataModel.Ships.FirstOrDefault(
                                item => (item.CharacterName == jump[0]) && (item.ShipName == jump[1]));
                            if (badShip != null)
                                badShip.Move.IsWarping = true;
                        }
                        break;

                    case CommandEnum.JumpExit:
                        List<string> jumpExit = JsonConvert.DeserializeObject<List<string>>(data);
                        if (MainDataModel.CurrentCharacter.Name == jumpExit[0])
                        {
                            MainDataModel.PlayerShip.Move.NewDest.IsWarping = true;
                            MainDataModel.PlayerShip.Move.WarpingState = WarpingState.Jump7_StartExit;
                        }
                        else
                        {
                            ShipBasic badShip = MainDataModel.Ships.FirstOrDefault(
                                item => (item.CharacterName == jumpExit[0]) && (item.ShipName == jumpExit[1]));
                            if (badShip != null)
                                badShip.Move.IsWarping = true;
                        }
                        break;

                    case CommandEnum.ChangeInstanse:
                        UnityEngine.Debug.Log("ChangeInstanse");
                        SqlAdapter.Character nowChar = JsonConvert.DeserializeObject<SqlAdapter.Character>(data);
                        // Without a current character the frame is logged and dropped. Otherwise
                        // only instance, system and position are copied in, the whole received
                        // character goes to NeedLoadLocation, and the player controller is told to
                        // reset the instance.
                        if (MainDataModel.CurrentCharacter == null)
                        {
                            UnityEngine.Debug.LogError("MainDataModel.CurrentCharacter == null");
                            break;
                        }
                        MainDataModel.CurrentCharacter.InstanceID = nowChar.InstanceID;
                        MainDataModel.CurrentCharacter.SystemID = nowChar.SystemID;
                        MainDataModel.CurrentCharacter.X = nowChar.X;
                        MainDataModel.CurrentCharacter.Y = nowChar.Y;
                        MainDataModel.NeedLoadLocation = nowChar;
                        MainPlayerController.NeedResetInstans = true;
                        break;

                    case CommandEnum.DockOk:
                        // Wrecks are cleared on every DockOk, for our own docking and for other
                        // pilots alike.
                        MainPlayerController.WreckClear();
                        SqlAdapter.Character dockChar = JsonConvert.DeserializeObject<SqlAdapter.Character>(data);
                        // For our own character, InStation and position are taken over and the new
                        // position is sent back with CourseXY. The game switches to the station
                        // state, and our platform plays the full dock sequence with warp text. The
                        // hangar number must be set before SetHangarStates and UpdateHangarText,
                        // which work from it.
                        if (dockChar.Name == MainDataModel.CurrentCharacter.Name)
                        {
                            MainDataModel.CurrentCharacter.InStation = dockChar.InStation;
                            MainDataModel.CurrentCharacter.X = dockChar.X;
                            MainDataModel.CurrentCharacter.Y = dockChar.Y;
                            send(CommandEnum.CourseXY, MainDataModel.CurrentCharacter);
                            MainController.GameState = GameStateEnum.GameOnStation;
                            MainDataModel.PlayerShip.HangarNumber = dockChar.CurrentShip.HangarNumber;
                            SetHangarStates(ref MainObjectScript.YourDockPlatform, DockUpdateType.Dock, true);
                            UpdateHangarText(MainDataModel.PlayerShip.HangarNumber);
                            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        }
                        else
                        {
                            // For another pilot, its ship is marked for removal and a system chat
                            // line is added. If its hangar is next to ours, that neighbour
                            // platform plays the dock sequence without warp text. With our ship in
                            // hangar 5, a ship docking in 4 animates the left platform, one in 6
                            // the right, and any other none.
                            ShipBasic st = MainDataModel.Ships.FirstOrDefault(item => item.CharacterName == dockChar.Name);
                            if (st != null)
                            {
                                st.CharacterName += "#remove_#";
                                MainDataModel.MessageList.Add(new SqlAdapter.ChatMessage()
                                {
                                    Character = dockChar.Name,
                                    ChatId = "SystemNotification",
                                    MessageIsReaded = false,
                                    Text = dockChar.Name + " входит в док."
                                });
                                if (st.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                                {
                                    SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.Dock);
                                }
                                else
                                    if (st.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                    {
                                        SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.Dock);
                                    }
                            }
                        }
                        break;

                    case CommandEnum.DockBad:
                        // The refusal arrives as a MessageEnum value and is only logged; no state
                        // changes.
                        Debug.Log(JsonConvert.DeserializeObject<SqlAdapter.MessageEnum>(data).ToString());
                        Debug.Log("ВОЗМОЖНЫ ОШИБКИ С ПОТОКАМИ");
                        break;

                    case CommandEnum.MainShipValue:
                        // Dropped with a log line while the player ship is not built. Otherwise
                        // the bars are flagged, and the equipment view too while in station.
                        if (MainDataModel.PlayerShip != null)
                        {
                            MainDataModel.PlayerShip.ShipCurrentValues = JsonConvert.DeserializeObject<SqlAdapter.ShipCurrentValues>(data);
                            InSpaceUIViewLogic.NeedBarsUpdate = true;
                            if (MainDataModel.CurrentCharacter.InStation)
                                ViewGlobalController.EquipmentView.NeedUpdate = true;
                        }
                        else
                            Debug.Log("MainShipValue:MainDataModel.PlayerShip == null");
                        break;

                    case CommandEnum.ОtherShipValue:
                        SqlAdapter.ShipCurrentValues shipValues = JsonConvert.DeserializeObject<SqlAdapter.ShipCurrentValues>(data);
                        // Values for a ship that is not in Ships, matched on ship and character
                        // name, are discarded.
                        ShipBasic moveShip = MainDataModel.Ships.FirstOrDefault(item => item.ShipName == shipValues.ShipName && item.CharacterName == shipValues.CharacterName);
                        if (moveShip != null)
                        {
                            moveShip.ShipCurrentValues = shipValues;
                        }

                        break;

                    case CommandEnum.MainShipEquipment:
                        // Needs PlayerShip and CurrentCharacter set. If either is null, the
                        // NullReferenceException goes to the generic handler, which stops the
                        // client.
                        MainDataModel.PlayerShip.UserShipEquipment = JsonConvert.DeserializeObject<List<SqlAdapter.ShipEquipment>>(data);
                        InSpaceUIViewLogic.NeedBarsUpdate = true;
                        bool cabin = SqlAdapter.StaticValues.GetTotalCountOfCabin(MainDataModel.PlayerShip.UserShipEquipment) > 0;
                        bool cargo = SqlAdapter.StaticValues.GetMaxCargoSpace(MainDataModel.PlayerShip.UserShipEquipment) > 0;
                        // The ship-and-cargo tab is only refreshed when having any cabin, or any
                        // cargo space, changes. Removing the last cabin turns cabin from true to
                        // false: the tab is flagged and false stored. Later changes that still
                        // leave a cabin fitted do not flag it.
                        if (cabin != MainDataModel.LastEquipmentWithCabin || cargo != MainDataModel.LastEquipmentWithCargo)
                        {
                            ViewGlobalController.ShipAndCargoTabControllerView.NeedUpdate = true;
                            MainDataModel.LastEquipmentWithCabin = cabin;
                            MainDataModel.LastEquipmentWithCargo = cargo;
                        }
                        // In station the equipment and in-space views are refreshed; in space only
                        // the function panel is.
                        if (MainDataModel.CurrentCharacter.InStation)
                        {
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            ViewGlobalController.InSpaceView.NeedUpdate = true;
                        }
                        else
                            ViewGlobalController.FunctionPanelView.NeedUpdate = true;
                        break;

                    case CommandEnum.ОtherShipEquipment:
                        // Only the listed slots are touched, and only their active flag, last
                        // update and target. Slots the ship does not already have are skipped, so
                        // this frame never adds modules. Ships are found in Ships and drones in
                        // Drones, both by ship and character name.
                        ModulesWithTarget modules = JsonConvert.DeserializeObject<ModulesWithTarget>(data);

                        if (modules.ObjectType == SqlAdapter.SpaceObjectType.PlayerShip || modules.ObjectType == SqlAdapter.SpaceObjectType.MobShip)
                        {
                            ShipBasic syncShipModules = MainDataModel.Ships.FirstOrDefault(item => item.ShipName == modules.ShipName && item.CharacterName == modules.CharacterName);
                            if (syncShipModules != null)
                            {
                                foreach (SqlAdapter.ShipEquipment shipEquipment in modules.SlotsForUpdate)
                                {
                                    SqlAdapter.ShipEquipment slot =
                                        syncShipModules.UserShipEquipment.FirstOrDefault(item => item.SlotId == shipEquipment.SlotId);
                                    if (slot != null)
                                    {
                                        slot.IsActiveNow = shipEquipment.IsActiveNow;
                                        slot.LastUpdate = shipEquipment.LastUpdate;
                                        slot.Target = shipEquipment.Target;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (modules.ObjectType == SqlAdapter.SpaceObjectType.Drone)
                            {
                                SqlAdapter.Drone syncShipModules = MainDataModel.Drones.FirstOrDefault(item => item.ShipName == modules.ShipName && item.CharacterName == modules.CharacterName);
                                if (syncShipModules != null)
                                {
                                    foreach (SqlAdapter.ShipEquipment shipEquipment in modules.SlotsForUpdate)
                                    {
                                        SqlAdapter.ShipEquipment slot =
                                            syncShipModules.UserShipEquipment.FirstOrDefault(item => item.SlotId == shipEquipment.SlotId);
                                        if (slot != null)
                                        {
                                            slot.IsActiveNow = shipEquipment.IsActiveNow;
                                            slot.LastUpdate = shipEquipment.LastUpdate;
                                            slot.Target = shipEquipment.Target;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case CommandEnum.GetCargo:
                        List<SqlAdapter.CommonItem> cargoItemData = JsonConvert.DeserializeObject<List<SqlAdapter.CommonItem>>(data);
                        // The cargo is replaced by a new list filled from the reply, not merged
                        // with the old one.
                        MainDataModel.CurrentCargo = new List<SqlAdapter.CommonItem>();
                        for (int i = 0; i < cargoItemData.Count; i++)
                        {
                            MainDataModel.CurrentCargo.Add(cargoItemData[i]);
                        }

                        ViewGlobalController.CargoView.NeedUpdate = true;
                        break;

                    case CommandEnum.GetCurrentShip:
                        SqlAdapter.Ship receivedShip = JsonConvert.DeserializeObject<SqlAdapter.Ship>(data);
                        UpdateShip(receivedShip);
                        break;

                    case CommandEnum.TargetOn:
                        // The new target goes to slot 0 of the target UI. TargetOff only signals
                        // when there was a target to clear.
                        MainDataModel.CurrentSelectedTarget = JsonConvert.DeserializeObject<SqlAdapter.Target>(data);
                        TargetUI.NeedUpdateTargetNumber = 0;
                        TargetUI.NeedUpdateTarget = true;
                        break;

                    case CommandEnum.TargetOff:
                        if (MainDataModel.CurrentSelectedTarget != null)
                        {
                            MainDataModel.CurrentSelectedTarget = null;
                            TargetUI.NeedUpdateTargetNumber = 0;
                            TargetUI.NeedUpdateTarget = true;
                        }
                        break;

                    case CommandEnum.UnDockOk:
                        SqlAdapter.Character undockChar = JsonConvert.DeserializeObject<SqlAdapter.Character>(data);
                        // Handled as our own undock only when the name matches and a station is
                        // loaded. Otherwise, including our own name with no station loaded, it is
                        // treated as another pilot leaving. For our own undock, the ship is
                        // rebuilt from the reply and placed at the received position.
                        if (undockChar.Name == MainDataModel.CurrentCharacter.Name && MainDataModel.CurrentStation != null)
                        {
                            MainDataModel.PlayerShip = new ShipBasic(undockChar.CurrentShip, undockChar);
                            ViewGlobalController.EquipmentView.NeedUpdate = true;
                            MainObjectScript.CreatePlayerShip = true;
                            UnityEngine.Debug.Log("update ship");
                            MainDataModel.CurrentCharacter.InStation = undockChar.InStation;
                            MainDataModel.PlayerShip.InStation = MainDataModel.CurrentCharacter.InStation;
                            MainObjectScript.IsUndocking = true;
                            MainDataModel.PlayerShip.CurrentX = (float)undockChar.X;
                            MainDataModel.PlayerShip.CurrentY = (float)undockChar.Y;
                        }
                        else
                        {
                            // Another pilot's ship is added to Ships and announced in chat. If its
                            // hangar neighbours ours, that platform plays the Undock states
                            // without warp text.
                            ShipBasic ship1 = new ShipBasic(undockChar.CurrentShip, undockChar);
                            MainDataModel.Ships.Add(ship1);
                            MainDataModel.MessageList.Add(new SqlAdapter.ChatMessage()
                            {
                                Character = undockChar.Name,
                                ChatId = "SystemNotification",
                                MessageIsReaded = false,
                                Text = undockChar.Name + " выходит из дока."
                            });
                            if (undockChar.CurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                            {
                                UnityEngine.Debug.Log("андок корабля левее");
                                SetHangarStates(ref MainObjectScript.LeftDockPlatform , DockUpdateType.Undock);
                            }
                            else
                                if (undockChar.CurrentShip.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                {
                                    UnityEngine.Debug.Log("андок корабля правее");
                                    SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.Undock);
                                }
                        }
                        break;

                    case CommandEnum.UnDockBad:
                        // The failed undock checks go to the undock check view; nothing else
                        // changes.
                        UndockCheckUIViewLogic.UndockCheckList = JsonConvert.DeserializeObject<List<SqlAdapter.UndockCheck>>(data);
                        ViewGlobalController.UndockCheckView.NeedUpdate = true;
                        break;

                    case CommandEnum.StationGetInformation:
                        MainDataModel.CurrentStation = JsonConvert.DeserializeObject<SqlAdapter.Station>(data);
                        ViewGlobalController.TerminalTabControllerView.NeedUpdate = true;
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState ++;
                        // LoadingState rises by 1 in station and by 3 in all when the character is
                        // in space.
                        if(!MainDataModel.CurrentCharacter.InStation)
                        {
                            ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 2;
                        }

                        break;

                    case CommandEnum.StationGetStock:
                        List<SqlAdapter.CommonItem> stationData = JsonConvert.DeserializeObject<List<SqlAdapter.CommonItem>>(data);
                        // Station storage is replaced by a new list filled from the reply. The
                        // dock containers and the storage view are both flagged.
                        MainDataModel.CurrentStationStorage = new List<SqlAdapter.CommonItem>();
                        for (int i = 0; i < stationData.Count; i++)
                        {
                            MainDataModel.CurrentStationStorage.Add(stationData[i]);
                        }
                        MainObjectScript.IsNeedDockContainersUpdate = true;
                        ViewGlobalController.StorageView.NeedUpdate = true;
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState ++;
                        break;

                    case CommandEnum.ShipChange:
                        SqlAdapter.Ship shipToChange = JsonConvert.DeserializeObject<SqlAdapter.Ship>(data);
                        // Our own change is recognised by character name and hangar number: the
                        // ship's values are recalculated and our platform plays ShipChange with
                        // warp text. A change in hangar number ±1 plays ShipChange on that
                        // neighbour; other hangars are ignored.
                        if (MainDataModel.PlayerShip.CharacterName == shipToChange.CharacterName && MainDataModel.PlayerShip.HangarNumber == shipToChange.HangarNumber)
                        {
                            UpdateShip(shipToChange);
                            SetHangarStates(ref MainObjectScript.YourDockPlatform , DockUpdateType.ShipChange, true);
                        }
                        else
                            if (shipToChange.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                            {
                                UnityEngine.Debug.Log("смена корабля левее");
                                SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.ShipChange);
                            }
                            else
                                if (shipToChange.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                {
                                    UnityEngine.Debug.Log("смена корабля правее");
                                    SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.ShipChange);
                                }
                        break;

                    case CommandEnum.HangarShipGet:
                        MainDataModel.CurrentHangar = JsonConvert.DeserializeObject<List<Ship>>(data);
                        // The list replaces CurrentHangar. Its first ship with InstanceID 0 and
                        // SystemID 0 becomes a new PlayerShip for the current character; with no
                        // such ship, PlayerShip stays as it was.
                        IEnumerable<Ship> hCurShip = MainDataModel.CurrentHangar.Where(b => b.InstanceID == 0 && b.SystemID == 0);
                        SqlAdapter.Ship currentPlayerShip = hCurShip.FirstOrDefault();
                        if (currentPlayerShip != null)
                        {
                            MainDataModel.PlayerShip = new ShipBasic(currentPlayerShip, MainDataModel.CurrentCharacter);
                        }
                        ViewGlobalController.HangarView.NeedUpdate = true;
                        break;

                    case CommandEnum.GetHangarAroundShips:
                        // For each listed ship in hangar number ±1 of ours, that platform gets the
                        // AfterLogin states; ships farther away change nothing. A null list skips
                        // the loop, but LoadingState still rises.
                        MainDataModel.ShipsOnAroundDock = JsonConvert.DeserializeObject<List<Ship>>(data);
                        if (MainDataModel.ShipsOnAroundDock != null)
                        {
                            for (int index = 0; index < MainDataModel.ShipsOnAroundDock.Count; index++)
                            {
                                Ship sh = MainDataModel.ShipsOnAroundDock[index];
                                if (sh.HangarNumber == MainDataModel.PlayerShip.HangarNumber - 1)
                                {
                                    SetHangarStates(ref MainObjectScript.LeftDockPlatform, DockUpdateType.AfterLogin);
                                }
                                else
                                    if (sh.HangarNumber == MainDataModel.PlayerShip.HangarNumber + 1)
                                    {
                                        SetHangarStates(ref MainObjectScript.RightDockPlatform, DockUpdateType.AfterLogin);
                                    }
                            }
                        }
                        ((LoadingUI)ViewGlobalController.LoadingView).LoadingState += 1;
                        break;

                    case CommandEnum.GetDialog:
                        MainDataModel.CurrentDialog = JsonConvert.DeserializeObject<SqlAdapter.DialogNode>(data);
                        MainObjectScript.IsNeedDialogUpdate = true;
                        break;

                    case CommandEnum.GetAllMyMissions:
                        MainDataModel.Missions = JsonConvert.DeserializeObject<List<SqlAdapter.MissionInfo>>(data);
                        break;

                    case CommandEnum.GetAgentsByStation:
                        MainDataModel.AgentsOnStation = JsonConvert.DeserializeObject<List<SqlAdapter.Agent>>(data);
                        break;

                    case CommandEnum.GetPassengersOnShip:
                        List<SqlAdapter.Passenger> passengers = JsonConvert.DeserializeObject<List<SqlAdapter.Passenger>>(data);
                        // The passenger list is split in two by InCapsule: those outside capsules
                        // go to the cabin list, the rest to the cargo capsules list.
                        MainDataModel.PassengersOnCabin = passengers.Where(p => p.InCapsule == false).ToList();
                        MainDataModel.PassengersOnCapsulesOnCargo = passengers.Where(p => p.InCapsule == true).ToList();
                        break;

                    case CommandEnum.GaloMarketGetItem:
                        // Each of the four market replies replaces its own list and flags the
                        // market tab controller plus its own view.
                        MainDataModel.MarketItems = JsonConvert.DeserializeObject<List<SqlAdapter.Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketGoodsView.NeedUpdate = true;
                        break;

                    case CommandEnum.GaloMarketGetOrders:
                        MainDataModel.MarketOrders = JsonConvert.DeserializeObject<List<SqlAdapter.Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketOrdersView.NeedUpdate = true;
                        break;

                    case CommandEnum.GaloMarketGetCharacterGoods:
                        MainDataModel.MarketCharacterGoods = JsonConvert.DeserializeObject<List<SqlAdapter.Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketMyGoodsView.NeedUpdate = true;
                        break;

                    case CommandEnum.GaloMarketGetCharacterOrders:
                        MainDataModel.MarketCharacterOrders = JsonConvert.DeserializeObject<List<SqlAdapter.Market>>(data);
                        ViewGlobalController.MarketTabControllerView.NeedUpdate = true;
                        ViewGlobalController.MarketMyOrdersView.NeedUpdate = true;
                        break;

                    case CommandEnum.MailAll:
                        // The whole mail list is replaced by the reply.
                        MainDataModel.UserMails = JsonConvert.DeserializeObject<List<SqlAdapter.Mail>>(data);
                        UnityEngine.Debug.Log("Пришло письмо?");
                        break;

                    case CommandEnum.SMS:
                        SqlAdapter.ChatMessage m = JsonConvert.DeserializeObject<SqlAdapter.ChatMessage>(data);
                        Debug.Log("app.sms." + m.MessageType);
                        // Messages are appended, never replaced, and the fast panel is flagged.
                        MainDataModel.MessageList.Add(m);
                        ViewGlobalController.FastPanelView.NeedUpdate = true;
                        break;

                    case CommandEnum.GetNews:
                        MainDataModel.SelectedNews = JsonConvert.DeserializeObject<SqlAdapter.News>(data);
                        break;

                    case CommandEnum.Spawn:
                        SqlAdapter.SpawnMob spawn = JsonConvert.DeserializeObject<SqlAdapter.SpawnMob>(data);
                        // The spawned mob is added to Ships with no check for an existing entry.
                        ShipBasic mob = new ShipBasic(spawn.Ship, spawn.Character, true);
                        MainDataModel.Ships.Add(mob);
                        break;

                    case CommandEnum.UpdateDrone:
                        SqlAdapter.Drone updateDrone = JsonConvert.DeserializeObject<SqlAdapter.Drone>(data);
                        // Drones are matched on Id, ShipId and slot together. An unknown drone is
                        // added whole and the drone controller flagged. A known one takes only
                        // position, angle and armor; its other fields stay as they were.
                        SqlAdapter.Drone drone = MainDataModel.Drones.FirstOrDefault(
                            d => d.Id == updateDrone.Id &&
                                 d.ShipId == updateDrone.ShipId &&
                                 d.IdOfDroneForCurrentShip == updateDrone.IdOfDroneForCurrentShip);
                        if (drone == null)
                        {
                            MainDataModel.Drones.Add(updateDrone);
                            ViewGlobalController.DroneControllerView.NeedUpdate = true;
                        }
                        else
                        {
                            drone.X = updateDrone.X;
                            drone.Y = updateDrone.Y;
                            drone.CurrentAngle = updateDrone.CurrentAngle;
                            drone.CurrentArmor = updateDrone.CurrentArmor;
                        }
                        break;

                    case CommandEnum.RemoveDrone:
                        SqlAdapter.Drone removeDrone = JsonConvert.DeserializeObject<SqlAdapter.Drone>(data);
                        // Marked with the same "#remove_#" suffix as ships, not removed from
                        // Drones.
                        SqlAdapter.Drone rd = MainDataModel.Drones.FirstOrDefault(
                            d => d.Id == removeDrone.Id &&
                                 d.ShipId == removeDrone.ShipId &&
                                 d.IdOfDroneForCurrentShip == removeDrone.IdOfDroneForCurrentShip);
                        if (rd != null)
                            rd.CharacterName += "#remove_#";
                        break;

                    case CommandEnum.GetWrecks:
                        List<SqlAdapter.Wreck> wrecks = JsonConvert.DeserializeObject<List<SqlAdapter.Wreck>>(data);
                        // Union keeps the existing wrecks and adds received ones not equal to any
                        // of them under Wreck's default equality, building a new list. An empty
                        // reply leaves the list object unchanged.
                        if (wrecks.Count > 0)
                            MainDataModel.Wrecks = MainDataModel.Wrecks.Union(wrecks).ToList();
                        break;
                    
                    case CommandEnum.AddWreck:
                        SqlAdapter.Wreck wreck = JsonConvert.DeserializeObject<SqlAdapter.Wreck>(data);
                        // Added without a duplicate check, unlike the Union in GetWrecks.
                        MainDataModel.Wrecks.Add(wreck);
                        break;

                    case CommandEnum.GetWreckForLoot:
                        MainDataModel.CurrentSelectedForLootWreck = JsonConvert.DeserializeObject<SqlAdapter.Wreck>(data);
                        ViewGlobalController.CargoAndWreckView.NeedUpdate = true;
                        ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.WreckView;
                        break;

                    case CommandEnum.GetContainers:
                        List<SqlAdapter.Container> containers = JsonConvert.DeserializeObject<List<SqlAdapter.Container>>(data);
                        // Merged like GetWrecks: Union on Container's default equality, and
                        // skipped for an empty reply.
                        if (containers.Count > 0)
                            MainDataModel.Containers = MainDataModel.Containers.Union(containers).ToList();
                        break;

                    case CommandEnum.AddOrUpdateContainer:
                        SqlAdapter.Container container = JsonConvert.DeserializeObject<SqlAdapter.Container>(data);
                        // The received container replaces the IsNewObject container with its id in
                        // the list; when there is none, it is added.
                        int existingContainer = MainDataModel.Containers.FindIndex(
                            item => item.Id == container.Id && item.IsNewObject);
                        if (existingContainer < 0)
                        {
                            MainDataModel.Containers.Add(container);
                        }
                        else
                        {
                            MainDataModel.Containers[existingContainer] = container;
                        }
                        break;

                    case CommandEnum.GetContainerForLoot:
                        MainDataModel.CurrentSelectedForLootContainer = JsonConvert.DeserializeObject<SqlAdapter.Container>(data);
                        ViewGlobalController.CargoAndWreckView.NeedUpdate = true;
                        ItemListViewUIViewLogic.ViewState = ItemListViewUIViewLogic.ItemListViewState.ContainerView;
                        break;

                    case CommandEnum.DeleteContainer:
                        int containerId = JsonConvert.DeserializeObject<int>(data);
                        // Only a container with this id and IsNewObject set is marked, the same
                        // pair AddOrUpdateContainer matches on.
                        SqlAdapter.Container deleteContainer = MainDataModel.Containers.FirstOrDefault(c1 => c1.Id == containerId && c1.IsNewObject);
                        if (deleteContainer != null)
                            deleteContainer.CharacterName += "#remove_#";
                        break;

                    case CommandEnum.GetAsteroids:
                        List<SqlAdapter.Asteroid> asteroids = JsonConvert.DeserializeObject<List<SqlAdapter.Asteroid>>(data);
                        // Merged like GetWrecks: Union on Asteroid's default equality, and skipped
                        // for an empty reply.
                        if (asteroids.Count > 0)
                            MainDataModel.Asteroids = MainDataModel.Asteroids.Union(asteroids).ToList();
                        break;

                    case CommandEnum.Asteroid:
                        SqlAdapter.Asteroid asteroid = JsonConvert.DeserializeObject<SqlAdapter.Asteroid>(data);
                        // A known asteroid takes the new loot and a scan time from the server
                        // clock, and the scanner is told which key to refresh. An asteroid not in
                        // the list is dropped, as is any when the list is empty.
                        if (MainDataModel.Asteroids.Any())
                        {
                            SqlAdapter.Asteroid a1 = MainDataModel.Asteroids.FirstOrDefault(
                                a => a.Id == asteroid.Id);
                            if (a1 != null)
                            {
                                a1.ItemsForLoot = asteroid.ItemsForLoot;
                                a1.ScanTime = SqlAdapter.DataSource.Source.GetServerTime(DateTime.Now);
                                ((ScannerUIViewLogic)ViewGlobalController.ScannerView).OnlySetTypeAndKeyForUpdate(
                                    TypeOfScannerList.Asteroids, a1.Id.ToString());
                            }
                        }
                        break;

                    case CommandEnum.PartOfAsteroid:
                        SqlAdapter.Asteroid partOfAsteroid = JsonConvert.DeserializeObject<SqlAdapter.Asteroid>(data);
                        Debug.Log("PartOfAsteroid?");
                        // Unlike Asteroid, an unknown id is added here; a known one is left
                        // untouched.
                        SqlAdapter.Asteroid currentAsteroid = MainDataModel.Asteroids.FirstOrDefault(a => a.Id == partOfAsteroid.Id);
                        if (currentAsteroid == null)
                        {
                            MainDataModel.Asteroids.Add(partOfAsteroid);
                            Debug.Log("PartOfAsteroid True");
                        }
                        break;
                    default:
                        // Reached by any command value without a case, including bytes outside the
                        // enum's named values.
                        UnityEngine.Debug.LogError("APP: Нераспознанная команда: " + cmd.ToString());
                        break;
                }
            }
            catch (System.NotSupportedException ex)
            {
                // Stops the client with an alert about an unsupported feature; unlike the generic
                // handler, it sends no FeedBack.
                MainController.AlertList.Add(new AlertData()
                {
                    Title = "Ошибка!",
                    Text = "Текущая версия клиента не поддерживает данную функцию."
                });
                UnityEngine.Debug.LogError("Текущая версия клиента не поддерживает данную функцию. Ошибка: " + ex.ToString());
                stop();
            }
            catch (Exception ex)
            {
                // The server time is read first, to head the FeedBack text sent below.
                string serverTime = SqlAdapter.DataSource.Source.GetServerTime(DateTime.Now).ToString("HH:mm:ss");
                MainController.AlertList.Add(new AlertData()
                {
                    Title = "Ошибка!",
                    Text = "Ошибка сети с внутренним кодом +" + (int)cmd
                });
                UnityEngine.Debug.LogError("MainClientSwitch: " + ex.ToString());
                UnityEngine.Debug.LogError("Error Cmand: " + cmd);
                UnityEngine.Debug.LogError("Error data: " + data);
                MainObjectScript.ExceptionForLogString = "Client.stop.error:" + ex.ToString();
                
                // The server time, command and error text are sent to the server as FeedBack
                // before the client is stopped: written on this thread, as a send thread could
                // find the socket already closed.
                _send(new message(CommandEnum.FeedBack, serverTime + ":" + cmd + ":" + ex.ToString()));
                stop();
            }
        }

        /// <summary>
        /// Used by GetCurrentShip and by our own ShipChange. It recalculates PlayerShip's values
        /// from the received ship and flags the equipment view; without a player ship, the data is
        /// dropped with a log line.
        /// </summary>
        private void UpdateShip(Ship currentShip)
        {
            if (MainDataModel.PlayerShip != null)
            {
                MainDataModel.PlayerShip.ReCalculateValues(currentShip);
                ViewGlobalController.EquipmentView.NeedUpdate = true;
            }
            else
                Debug.Log("Инициализация корабля не была проведена заранее.");
        }

        private void UpdateHangarText(int hangarNumber)
        {
            // Numbers the three platforms from PlayerShip.HangarNumber: for hangar 5 the own
            // platform is 5, the left 4 and the right 6. These match the ±1 checks DockOk,
            // UnDockOk, ShipChange and GetHangarAroundShips use to pick a neighbour platform.
            MainObjectScript.YourDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber;
            MainObjectScript.LeftDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber - 1;
            MainObjectScript.RightDockPlatform.HangarNumber = MainDataModel.PlayerShip.HangarNumber + 1;
        }

        /// <summary>
        /// Appends a fixed sequence of HangarState steps to the platform's list, in call order.
        /// isPlayerShip adds WarpTextVisible before and WarpTextHide after the Dock, Undock and
        /// ShipChange sequences; neighbour platforms are always called without it. AfterLogin
        /// ignores the flag and queues only its four steps.
        /// </summary>
        private void SetHangarStates(ref DockPlatform platform, DockUpdateType dockUpdateType, bool isPlayerShip = false)
        {
            switch (dockUpdateType)
            {
                case DockUpdateType.AfterLogin:
                    platform.AddStateToList(SqlAdapter.HangarState.InstShipUpdate);
                    platform.AddStateToList(SqlAdapter.HangarState.InstPlatformPositionS);
                    platform.AddStateToList(SqlAdapter.HangarState.InstRotatePlatformToN);
                    platform.AddStateToList(SqlAdapter.HangarState.InstHatchOpen);
                    break;
                case DockUpdateType.Dock:
                    // Dock queues the shared dock steps, then NewDialogChecking and HatchOpen
                    // after them.
                    SetDockStates(ref platform, dockUpdateType, isPlayerShip);
                    platform.AddStateToList(SqlAdapter.HangarState.NewDialogChecking);
                    platform.AddStateToList(SqlAdapter.HangarState.HatchOpen);
                    break;
                case DockUpdateType.Undock:
                    UnityEngine.Debug.LogError("код выхода в космос для стадий ангара. похоже только для других игроков. не доделано. возможно нужно унифицировать.");
                    if (isPlayerShip)
                    {
                        platform.AddStateToList(SqlAdapter.HangarState.WarpTextVisible); //стадия включения текста warp speed. появляется в начале докинга.
                    }
                    // Undock closes the hatch and moves the platform north, between the warp text
                    // steps when isPlayerShip is set.
                    platform.AddStateToList(SqlAdapter.HangarState.HatchClose);
                    platform.AddStateToList(SqlAdapter.HangarState.PlatformPositionToN);
                    if (isPlayerShip)
                    {
                        platform.AddStateToList(SqlAdapter.HangarState.WarpTextHide); //стадия выключения текста warp speed.
                    }
                    break;
                case DockUpdateType.ShipChange:
                    // ShipChange first moves the platform north, then queues the same steps as a
                    // dock, without the dialog check and hatch opening.
                    platform.AddStateToList(SqlAdapter.HangarState.PlatformPositionToN);
                    SetDockStates(ref platform, dockUpdateType, isPlayerShip);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps shared by Dock and ShipChange: InstPlatformPositionN, InstShipUpdate,
        /// InstRotatePlatformToS, PlatformPositionToS, then RotatePlatformToN. For our own ship,
        /// the warp text steps wrap this sequence.
        /// </summary>
        private void SetDockStates(ref DockPlatform platform, DockUpdateType dockUpdateType, bool isPlayerShip)
        {
            if (isPlayerShip)
            {
                platform.AddStateToList(SqlAdapter.HangarState.WarpTextVisible); //стадия включения текста warp speed. появляется в начале докинга.
            }
            platform.AddStateToList(SqlAdapter.HangarState.InstPlatformPositionN);
            platform.AddStateToList(SqlAdapter.HangarState.InstShipUpdate);
            platform.AddStateToList(SqlAdapter.HangarState.InstRotatePlatformToS);
            platform.AddStateToList(SqlAdapter.HangarState.PlatformPositionToS);
            platform.AddStateToList(SqlAdapter.HangarState.RotatePlatformToN);
            if (isPlayerShip)
            {
                platform.AddStateToList(SqlAdapter.HangarState.WarpTextHide); //стадия выключения текста warp speed.
            }
        }
    }
}
