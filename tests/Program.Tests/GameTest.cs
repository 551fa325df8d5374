using System;
using Mirror;
using UnityEngine;

// Each test starts from a fresh engine with the example's scene builders, as the program joins them.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineHost.EchoLog = false;
        EngineHost.Reset();
        Scenes.RegisterAll();
    }

    public virtual void Dispose() => EngineHost.Reset();

    // Loads a game scene, starts the host and runs until the scene has settled (the Lobby's staged reveal ends).
    protected static Player Host(string scene)
    {
        Scenes.Load(scene);
        NetworkManager.singleton.StartHost();
        EngineHost.Run(10f);
        return SceneScript.Instance.localPlayer;
    }

    protected static bool Logged(string text) => EngineHost.Logs.Exists(l => l.message.Contains(text));
}
