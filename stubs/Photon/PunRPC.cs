// Stand-in for Photon PUN: marks a script method that PhotonView.RPC may call by name.
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class PunRPC : Attribute
{
}
