// Stand-in for Photon PUN: PhotonView, the network identity of a GameObject: its view id, its
// owner, and the RPCs called on its scripts. Each view gets a unique id when it wakes (as scene
// views have theirs from the editor). RPCs whose targets include the local player run on the
// [PunRPC] methods of the view's GameObject's scripts; the others reach nobody in the one local room.
using System;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    private static int s_LastViewId;

    [NonSerialized]
    private int m_ViewId;

    /// <summary>The owner's player ID; 0 for a scene object, which the master client controls.</summary>
    public int ownerId { get; set; }

    public int viewID
    {
        get { return m_ViewId; }
        set
        {
            m_ViewId = value;
            s_LastViewId = Math.Max(s_LastViewId, value);
        }
    }

    /// <summary>
    /// Owned by the local player, or by nobody present in the room (a scene object, or one whose
    /// owner left), which the master client controls.
    /// </summary>
    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (PhotonNetwork.FindPlayer(ownerId) == null && PhotonNetwork.isMasterClient); }
    }

    private void Awake()
    {
        if (m_ViewId == 0)
        {
            viewID = s_LastViewId + 1;
        }
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        TransferOwnership(newOwner.ID);
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogError("PhotonView.RPC '" + methodName + "': RPCs can only be sent in a room.");
            return;
        }
        switch (target)
        {
            case PhotonTargets.Others:
            case PhotonTargets.OthersBuffered:
                return;
            case PhotonTargets.MasterClient:
                if (!PhotonNetwork.isMasterClient)
                {
                    return;
                }
                break;
            case PhotonTargets.AllViaServer:
            case PhotonTargets.AllBufferedViaServer:
                // Through the server, the local call comes back with the other incoming messages.
                PhotonNetwork.Post(() => ExecuteRpc(methodName, parameters));
                return;
        }
        ExecuteRpc(methodName, parameters);
    }

    /// <summary>Calls every [PunRPC] method of that name whose parameters take the arguments, with a trailing PhotonMessageInfo if it asks for one.</summary>
    private void ExecuteRpc(string methodName, object[] parameters)
    {
        if (!this)
        {
            return;
        }
        parameters = parameters ?? new object[0];
        var info = new PhotonMessageInfo(PhotonNetwork.time);
        bool found = false;
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type type = script.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
                    {
                        continue;
                    }
                    object[] args = ArgumentsFor(method.GetParameters(), parameters, info);
                    if (args == null)
                    {
                        continue;
                    }
                    found = true;
                    try
                    {
                        method.Invoke(script, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e, script);
                    }
                }
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method '" + methodName + "' that takes " + parameters.Length + " arguments.");
        }
    }

    private static object[] ArgumentsFor(ParameterInfo[] formal, object[] actual, PhotonMessageInfo info)
    {
        bool withInfo = formal.Length == actual.Length + 1 && formal[formal.Length - 1].ParameterType == typeof(PhotonMessageInfo);
        if (formal.Length != actual.Length && !withInfo)
        {
            return null;
        }
        for (int i = 0; i < actual.Length; i++)
        {
            Type type = formal[i].ParameterType;
            if (actual[i] == null ? type.IsValueType : !type.IsInstanceOfType(actual[i]))
            {
                return null;
            }
        }
        if (!withInfo)
        {
            return actual;
        }
        var args = new object[formal.Length];
        actual.CopyTo(args, 0);
        args[actual.Length] = info;
        return args;
    }
}
