// The start: registers the scene builders, loads the named scene (Login by default) the way the game
// does, starts the host in a game scene, runs frames in simulated time and prints the log. Its arguments
// reach the game's CommandLineOptions (-serverScene=... starts the dedicated server from the Login scene).
using System;
using System.Linq;
using Mirror;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.FirstOrDefault(a => !a.StartsWith("-")) ?? "Login";
        Scenes.RegisterAll();
        Scenes.Load(scene);
        if (SceneKit.GameScenes.Contains(scene)) NetworkManager.singleton.StartHost();
        EngineHost.Run(20f);
        Console.WriteLine($"[{UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}{(NetworkServer.active && !NetworkClient.active ? ", dedicated server" : "")}] ran {Time.frameCount} frames, {Time.time:0.0} s simulated; {EngineHost.Exceptions.Count} exception(s)");
        return EngineHost.Exceptions.Count == 0 ? 0 : 1;
    }
}
