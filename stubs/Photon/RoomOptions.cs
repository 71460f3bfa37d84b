// Stand-in for Photon PUN: the settings a room is created with.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public bool IsOpen { get; set; } = true;
    /// <summary>0 means no limit.</summary>
    public byte MaxPlayers { get; set; }
    public Hashtable CustomRoomProperties { get; set; }
}
