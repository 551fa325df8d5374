using Mirror;

/// <summary>
/// Sent by a client right after it connects: its PlayFab id, game version and Moralis session.
/// </summary>
public struct ReceiveAuthenticateMessage : NetworkMessage
{
    public string PlayFabId;
    public string Version;
    public string SessionToken;
    public string UserId;
    public string Username;
}
