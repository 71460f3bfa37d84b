// Stand-in for Photon PUN: the room the local player is in. In-process there is one local room,
// whose only player is the local one.
using ExitGames.Client.Photon;

public class Room
{
    public string Name { get; private set; }
    public bool IsOpen { get; set; }
    public bool IsVisible { get; set; }
    public int MaxPlayers { get; set; }
    public Hashtable CustomProperties { get; private set; }

    internal Room(string name, RoomOptions options)
    {
        options = options ?? new RoomOptions();
        Name = name;
        IsOpen = options.IsOpen;
        IsVisible = options.IsVisible;
        MaxPlayers = options.MaxPlayers;
        CustomProperties = new Hashtable();
        if (options.CustomRoomProperties != null)
        {
            foreach (var pair in options.CustomRoomProperties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }
}
