// Stand-in for Photon PUN: PhotonNetwork, in-process. Connecting and creating always succeed,
// into one local room whose only player is the local one, who is its master client; joining a
// room by name or at random fails, as no other room exists in the process. No other player ever
// joins, so views are never serialized (Photon sends no view updates to an empty room). As with
// the real service, the result arrives later: on a following frame the callbacks
// (OnConnectedToPhoton, OnJoinedLobby or OnConnectedToMaster, OnCreatedRoom, OnJoinedRoom,
// OnPhotonJoinRoomFailed, OnPhotonRandomJoinFailed, OnLeftRoom, OnDisconnectedFromPhoton) are
// sent by name to the scripts of the active GameObjects, as Unity's SendMessage does, while
// isMessageQueueRunning. Network time is the player loop's clock, as the room's server runs in the
// loop: a battle's timings hold however fast the frames run. The client goes with its handler: when
// the player loop's reset destroys it, nothing is connected, joined or queued.
using System;
using System.Collections.Generic;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    private static readonly Queue<Action> s_Incoming = new Queue<Action>();
    private static readonly PhotonPlayer s_Player = new PhotonPlayer(-1);
    private static bool s_OfflineMode;
    private static bool s_Busy;
    private static Room s_RoomBeforeDisconnect;
    private static PhotonHandler s_Handler;

    public static int sendRate { get; set; } = 20;
    public static int sendRateOnSerialize { get; set; } = 10;
    public static bool isMessageQueueRunning { get; set; } = true;
    public static bool autoJoinLobby { get; set; } = true;

    public static bool connected { get; private set; }
    public static Room room { get; private set; }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static PhotonPlayer player
    {
        get { return s_Player; }
    }

    public static bool isMasterClient
    {
        get { return s_OfflineMode || inRoom; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return new PhotonPlayer[0]; }
    }

    public static double time
    {
        get { return Time.unscaledTime; }
    }

    /// <summary>Setting it while disconnected "connects" to the offline server (OnConnectedToMaster follows); clearing it leaves.</summary>
    public static bool offlineMode
    {
        get { return s_OfflineMode; }
        set
        {
            if (value == s_OfflineMode)
            {
                return;
            }
            if (value && connected)
            {
                Debug.LogError("PhotonNetwork.offlineMode can't be set while connected.");
                return;
            }
            s_OfflineMode = value;
            if (value)
            {
                connected = true;
                Post(() => Send("OnConnectedToMaster"));
            }
            else
            {
                ExitRoom();
                connected = false;
            }
        }
    }

    public static int GetPing()
    {
        return 0;
    }

    public static PhotonPlayer FindPlayer(int id)
    {
        return inRoom && id == s_Player.ID ? s_Player : null;
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected && !s_OfflineMode)
        {
            Debug.LogWarning("PhotonNetwork.ConnectUsingSettings: already connected.");
            return false;
        }
        if (string.IsNullOrEmpty(s_Player.UserId))
        {
            s_Player.UserId = Guid.NewGuid().ToString();
        }
        Post(() =>
        {
            connected = true;
            Send("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        s_Busy = false;
        bool wasOffline = s_OfflineMode;
        s_OfflineMode = false;
        if (!connected && !wasOffline)
        {
            return;
        }
        bool wasInRoom = inRoom;
        s_RoomBeforeDisconnect = room;
        ExitRoom();
        connected = false;
        Post(() =>
        {
            if (wasInRoom)
            {
                Send("OnLeftRoom");
            }
            Send("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>
    /// Connects again and rejoins the room the last disconnect left (the local room is kept for
    /// it); false when connected or there is no such room.
    /// </summary>
    public static bool ReconnectAndRejoin()
    {
        Room left = s_RoomBeforeDisconnect;
        if (connected || left == null)
        {
            return false;
        }
        s_RoomBeforeDisconnect = null;
        Post(() =>
        {
            connected = true;
            Send("OnConnectedToPhoton");
            room = left;
            s_Player.ID = 1;
            Send("OnJoinedRoom");
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return EnterRoom("CreateRoom", () =>
        {
            room = new Room(string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName, roomOptions);
            s_Player.ID = 1;
            Send("OnCreatedRoom");
            Send("OnJoinedRoom");
        });
    }

    /// <summary>No room but the local player's own exists in the process: the join fails.</summary>
    public static bool JoinRoom(string roomName)
    {
        return EnterRoom("JoinRoom", () => Send("OnPhotonJoinRoomFailed", new object[] { ErrorCode.GameDoesNotExist, "Game does not exist" }));
    }

    /// <summary>No room but the local player's own exists in the process: no room matches.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties = null, byte expectedMaxPlayers = 0,
        MatchmakingMode matchingType = MatchmakingMode.FillRoom, TypedLobby typedLobby = null, string sqlLobbyFilter = null,
        string[] expectedUsers = null)
    {
        return EnterRoom("JoinRandomRoom", () => Send("OnPhotonRandomJoinFailed", new object[] { ErrorCode.NoRandomMatchFound, "No match found" }));
    }

    /// <summary>Only the local player can be master: true when it is asked for and in a room.</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        return inRoom && masterClientPlayer == s_Player;
    }

    #region In-process service

    /// <summary>Drops the client's state: not connected, in no room, nothing queued.</summary>
    internal static void Reset()
    {
        s_Incoming.Clear();
        s_OfflineMode = false;
        s_Busy = false;
        s_RoomBeforeDisconnect = null;
        connected = false;
        room = null;
        s_Player.ID = -1;
        isMessageQueueRunning = true;
    }

    /// <summary>Queues what the service answers; it is handled on a following frame.</summary>
    internal static void Post(Action incoming)
    {
        s_Incoming.Enqueue(incoming);
        if (!s_Handler)
        {
            var go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            s_Handler = go.AddComponent<PhotonHandler>();
        }
    }

    /// <summary>Handles what was queued before this call, while the message queue runs.</summary>
    internal static void Dispatch()
    {
        for (int count = s_Incoming.Count; count > 0 && isMessageQueueRunning; count--)
        {
            try
            {
                s_Incoming.Dequeue()();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private static bool EnterRoom(string operation, Action answer)
    {
        if (!connected || inRoom || s_Busy)
        {
            Debug.LogError("PhotonNetwork." + operation + ": the client must be connected and not in or entering a room.");
            return false;
        }
        s_Busy = true;
        Post(() =>
        {
            if (!s_Busy)
            {
                return;
            }
            s_Busy = false;
            answer();
        });
        return true;
    }

    private static void ExitRoom()
    {
        if (!inRoom)
        {
            return;
        }
        room = null;
        s_Player.ID = -1;
    }

    private static void ArriveOnMaster()
    {
        if (autoJoinLobby && !s_OfflineMode)
        {
            Send("OnJoinedLobby");
        }
        else
        {
            Send("OnConnectedToMaster");
        }
    }

    /// <summary>Calls the method of that name on every script of the active GameObjects that has it.</summary>
    private static void Send(string methodName, object argument = null)
    {
        foreach (UnityEngine.MonoBehaviour script in Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
        {
            Invoke(script, methodName, argument);
        }
    }

    /// <summary>Like SendMessage: a method with no parameter, or one that takes the argument.</summary>
    private static void Invoke(UnityEngine.MonoBehaviour script, string methodName, object argument)
    {
        for (Type type = script.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name != methodName)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args;
                if (parameters.Length == 0)
                {
                    args = null;
                }
                else if (parameters.Length == 1 && argument != null && parameters[0].ParameterType.IsInstanceOfType(argument))
                {
                    args = new[] { argument };
                }
                else
                {
                    continue;
                }
                try
                {
                    method.Invoke(script, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, script);
                }
                return;
            }
        }
    }

    #endregion
}
