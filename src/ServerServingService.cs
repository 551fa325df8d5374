/// <summary>
/// What this server instance is serving: its status and the scene it runs.
/// </summary>
public static class ServerServingService
{
    public static string status;
    public static string currentScene;
}
