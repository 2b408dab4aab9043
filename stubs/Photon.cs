// Stand-in for Photon PUN and its server: an in-memory server in this process. Callbacks are queued
// and delivered by name on the next frame to every running script; an RPC to All runs at once on
// the view's object; in a room, every RPC also goes to the server, which keeps it in PhotonServer.Sent.
// PhotonServer plays the other clients for the host and the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnReceivedRoomListUpdate() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
    }
}

public enum PhotonTargets { All, Others }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonStream { }
public class PhotonMessageInfo { }

public class PhotonPlayer
{
    public string NickName { get; set; }
    public string name { get => NickName; set => NickName = value; }
    public Hashtable customProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> p in propertiesToSet) customProperties[p.Key] = p.Value;
        PhotonNetwork.Queue("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, propertiesToSet });
    }
}

public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly Hashtable properties = new Hashtable();
    internal string[] lobbyKeys = new string[0];
    public string name { get; internal set; }
    public bool open { get; set; } = true;
    public int MaxPlayers { get; internal set; }
    public int playerCount => players.Count;

    /// <summary>As the lobby lists the room: only the properties it was created to show there.</summary>
    public Hashtable customProperties
    {
        get
        {
            Hashtable listed = new Hashtable();
            foreach (string key in lobbyKeys) if (properties.ContainsKey(key)) listed[key] = properties[key];
            return listed;
        }
    }
}

public class Room : RoomInfo
{
    public new Hashtable customProperties => properties;

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // No callback is queued here, where real PUN raises OnPhotonCustomRoomPropertiesChanged
        // after a room property changes.
        foreach (KeyValuePair<object, object> p in propertiesToSet) properties[p.Key] = p.Value;
    }
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonView : Photon.MonoBehaviour
{
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All)
        {
            foreach (UnityEngine.MonoBehaviour b in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            {
                if (Engine.Find(b.GetType(), methodName, parameters.Length)?.IsDefined(typeof(PunRPC), true) == true)
                    Engine.Send(b, methodName, parameters);
            }
        }
        if (PhotonNetwork.room != null) PhotonServer.Sent.Add(methodName + "(" + string.Join(", ", parameters) + ")");
    }
}

public static class PhotonNetwork
{
    static readonly List<(string, object[])> queue = new List<(string, object[])>();
    internal static readonly List<Room> rooms = new List<Room>();

    public static bool connected { get; private set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static PhotonPlayer[] playerList => room != null ? room.players.ToArray() : new[] { player };
    public static PhotonPlayer[] otherPlayers => playerList.Where(p => p != player).ToArray();
    /// <summary>The first player left in the room is its master.</summary>
    public static bool isMasterClient => room != null && room.players[0] == player;

    /// <summary>
    /// gameVersion is ignored and connecting always succeeds, where real PUN reads its server
    /// settings and can fail.
    /// </summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        connected = true;
        Queue("OnConnectedToMaster");
    }

    /// <summary>
    /// Only OnJoinedLobby is queued; real PUN also sends OnReceivedRoomListUpdate once the lobby is
    /// joined, which this stub never does.
    /// </summary>
    public static void JoinLobby() => Queue("OnJoinedLobby");

    public static RoomInfo[] GetRoomList() => rooms.ToArray();

    public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (rooms.Any(r => r.name == roomName))
        {
            Queue("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exist." });
            return;
        }
        // typedLobby is ignored and the room is made even when not connected, where real PUN
        // refuses to create a room then.
        Room created = new Room { name = roomName, MaxPlayers = roomOptions.MaxPlayers, open = roomOptions.IsOpen, lobbyKeys = roomOptions.CustomRoomPropertiesForLobby ?? new string[0] };
        rooms.Add(created);
        Enter(created);
        Queue("OnCreatedRoom");
        Queue("OnJoinedRoom");
    }

    public static void JoinRoom(string roomName)
    {
        Room wanted = rooms.FirstOrDefault(r => r.name == roomName);
        if (wanted == null || !wanted.open || wanted.playerCount >= wanted.MaxPlayers)
        {
            Queue("OnPhotonJoinRoomFailed", (object)(wanted == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full or closed" }));
            return;
        }
        Enter(wanted);
        Queue("OnJoinedRoom");
    }

    public static void LeaveRoom()
    {
        if (room == null) return;
        Remove(room, player);
        room = null;
        Queue("OnLeftRoom");
    }

    public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

    static void Enter(Room entered)
    {
        if (room != null) Remove(room, player);
        entered.players.Add(player);
        room = entered;
    }

    internal static void Remove(Room from, PhotonPlayer leaving)
    {
        // Removing the first player makes the next one master here with no OnMasterClientSwitched
        // callback, which real PUN sends.
        from.players.Remove(leaving);
        if (from.playerCount == 0) rooms.Remove(from);
    }

    internal static void Queue(string callback, params object[] args) => queue.Add((callback, args));

    internal static void Dispatch()
    {
        (string, object[])[] due = queue.ToArray();
        queue.Clear();
        foreach ((string callback, object[] args) in due)
            foreach (UnityEngine.MonoBehaviour b in Engine.Running()) Engine.Send(b, callback, args);
    }

    internal static void Reset()
    {
        connected = false;
        room = null;
        rooms.Clear();
        queue.Clear();
        player = new PhotonPlayer();
        PhotonServer.Sent.Clear();
    }
}

/// <summary>
/// The other clients: Join adds one by name to this client's room (or, when this client is in
/// none, to a new open room of maxPlayers with the bet shown in the lobby, as its menu makes one),
/// Leave takes it out, SetProperty sets a custom property on a player of this client's room, each
/// with PUN's callbacks. Sent holds the RPCs this client sent to the others, to All or to Others.
/// </summary>
public static class PhotonServer
{
    public static readonly List<string> Sent = new List<string>();

    public static PhotonPlayer Join(string name, int maxPlayers = 2, int bet = 0)
    {
        Room target = PhotonNetwork.room;
        if (target == null)
        {
            target = new Room { name = name + "Room", MaxPlayers = maxPlayers, lobbyKeys = new[] { "Bet" } };
            target.SetCustomProperties(new Hashtable { { "Bet", bet } });
            PhotonNetwork.rooms.Add(target);
        }
        if (!target.open || target.playerCount >= target.MaxPlayers) return null;
        PhotonPlayer joined = new PhotonPlayer { NickName = name };
        target.players.Add(joined);
        if (target == PhotonNetwork.room) PhotonNetwork.Queue("OnPhotonPlayerConnected", joined);
        return joined;
    }

    public static PhotonPlayer SetProperty(string name, object key, object value)
    {
        PhotonPlayer target = PhotonNetwork.playerList.FirstOrDefault(p => p.name == name);
        target?.SetCustomProperties(new Hashtable { { key, value } });
        return target;
    }

    public static void Leave(string name)
    {
        foreach (Room r in PhotonNetwork.rooms.ToArray())
        {
            PhotonPlayer leaving = r.players.FirstOrDefault(p => p != PhotonNetwork.player && p.name == name);
            if (leaving == null) continue;
            PhotonNetwork.Remove(r, leaving);
            if (r == PhotonNetwork.room) PhotonNetwork.Queue("OnPhotonPlayerDisconnected", leaving);
            return;
        }
    }
}
