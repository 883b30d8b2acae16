// Stand-in for the PlayerIO multiplayer client library and its game server, which here runs inside
// the same program. Callbacks and messages arrive at the start of a following frame, never inside
// the call that asked for them. The room server relays "pos", "shoot", "death" and "stats" as the
// game's client code expects, and tells the others when a player leaves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PlayerIOClient
{
    public delegate void Callback<T>(T value);
    public delegate void MessageReceivedEventHandler(object sender, Message e);

    public static class PlayerIO
    {
        public static void Connect(string gameId, string connectionId, string userId, string auth, string partnerId, string[] playerInsightSegments, Callback<Client> successCallback)
        {
            Client client = new Client(userId);
            Engine.Later(() => successCallback(client));
        }
    }

    public class Client
    {
        public Multiplayer Multiplayer { get; private set; }
        internal Client(string userId) { Multiplayer = new Multiplayer(userId); }
    }

    public class RoomInfo
    {
        public string Id { get; internal set; }
        public int OnlineUsers { get; internal set; }
        public Dictionary<string, string> RoomData { get; internal set; }
    }

    class Room
    {
        public string id, type;
        public bool visible;
        public Dictionary<string, string> data;
        public readonly List<Connection> players = new List<Connection>();
        public readonly Dictionary<string, int> kills = new Dictionary<string, int>(), deaths = new Dictionary<string, int>();
        public static readonly Dictionary<string, Room> all = new Dictionary<string, Room>();

        public static Room Get(string id, string type, bool visible, Dictionary<string, string> data)
        {
            if (!all.ContainsKey(id)) all[id] = new Room { id = id, type = type, visible = visible, data = data ?? new Dictionary<string, string>() };
            return all[id];
        }

        public void Count(Dictionary<string, int> tally, string player)
        {
            if (player != null) tally[player] = (tally.ContainsKey(player) ? tally[player] : 0) + 1;
        }
    }

    public class Multiplayer
    {
        readonly string userId;
        internal Multiplayer(string userId) { this.userId = userId; }

        public void ListRooms(string roomType, Dictionary<string, string> searchCriteria, int resultLimit, int resultOffset, Callback<RoomInfo[]> successCallback)
        {
            IEnumerable<RoomInfo> rooms = Room.all.Values.Where(r => r.type == roomType && r.visible)
                .Select(r => new RoomInfo { Id = r.id, OnlineUsers = r.players.Count, RoomData = new Dictionary<string, string>(r.data) })
                .Skip(resultOffset);
            if (resultLimit > 0) rooms = rooms.Take(resultLimit);
            RoomInfo[] list = rooms.ToArray();
            Engine.Later(() => successCallback(list));
        }

        public void CreateRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Callback<string> successCallback)
        {
            Room.Get(roomId, roomType, visible, roomData);
            Engine.Later(() => successCallback(roomId));
        }

        public void CreateJoinRoom(string roomId, string roomType, bool visible, Dictionary<string, string> roomData, Dictionary<string, string> joinData, Callback<Connection> successCallback)
        {
            Connection connection = new Connection(userId, Room.Get(roomId, roomType, visible, roomData));
            Engine.Later(() => successCallback(connection));
        }
    }

    public class Connection
    {
        readonly string userId;
        Room room;
        public event MessageReceivedEventHandler OnMessage;

        internal Connection(string userId, Room room)
        {
            this.userId = userId;
            this.room = room;
            room.players.Add(this);
        }

        void Deliver(string type, params object[] values)
        {
            Message m = new Message(type, values);
            Engine.Later(() => { if (room != null && OnMessage != null) OnMessage(this, m); });
        }

        /// <summary>What the room server does with a message from this player.</summary>
        public void Send(string type, params object[] args)
        {
            if (room == null) return;
            switch (type)
            {
                case "pos":
                    foreach (Connection c in room.players) c.Deliver("pos", new object[] { userId }.Concat(args).ToArray());
                    break;
                case "shoot":
                    foreach (Connection c in room.players.Where(c => c.userId == (string)args[0])) c.Deliver("shoot", args[1], args[2]);
                    break;
                case "death":
                    string killer = (string)args[0];
                    room.Count(room.kills, killer);
                    room.Count(room.deaths, userId);
                    foreach (Connection c in room.players) c.Deliver("death", userId, killer);
                    break;
                case "stats":
                    foreach (Connection p in room.players)
                        Deliver("stats", p.userId, room.kills.ContainsKey(p.userId) ? room.kills[p.userId] : 0, room.deaths.ContainsKey(p.userId) ? room.deaths[p.userId] : 0);
                    break;
            }
        }

        public void Disconnect()
        {
            if (room == null) return;
            Room left = room;
            left.players.Remove(this);
            room = null;
            foreach (Connection c in left.players) c.Deliver("PlayerLeft", userId);
            if (left.players.Count == 0) Room.all.Remove(left.id);
        }
    }

    public class Message
    {
        readonly object[] values;
        public string Type { get; private set; }
        internal Message(string type, object[] values) { Type = type; this.values = values; }
        public int GetInt(uint index) { return Convert.ToInt32(values[index]); }
        public float GetFloat(uint index) { return Convert.ToSingle(values[index]); }
        public string GetString(uint index) { return Convert.ToString(values[index]); }
        public bool GetBoolean(uint index) { return Convert.ToBoolean(values[index]); }
    }
}
