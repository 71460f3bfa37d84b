// Stand-in for Photon PUN: a player of the room. In-process the only player is the local one: its
// ID is 1 in a room and -1 outside, as the first actor of a room has.
public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string UserId { get; internal set; }

    internal PhotonPlayer(int id)
    {
        ID = id;
    }
}
