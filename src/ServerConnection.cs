/// <summary>
/// Available server (type) names.
/// </summary>
public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
};
