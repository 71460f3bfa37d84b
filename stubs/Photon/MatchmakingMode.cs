// Stand-in for Photon PUN: how JoinRandomRoom picks among matching rooms.
public enum MatchmakingMode : byte
{
    FillRoom,
    SerialMatching,
    RandomMatching
}
