// Stand-in for Photon PUN: a lobby by name and type, in which rooms are created and looked for.
public enum LobbyType : byte
{
    Default,
    SqlLobby
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string Name { get; set; }
    public LobbyType Type { get; set; }

    public TypedLobby()
    {
        Name = string.Empty;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}
