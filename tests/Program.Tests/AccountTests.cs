using Mirror;
using MoralisUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests : GameTest
{
    static LoginUI Login() { Scenes.Load("Login"); EngineHost.Frame(); return LoginUI.Instance; }

    static Player LobbyPlayer()
    {
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", 10f));
        NetworkManager.singleton.StartHost();
        EngineHost.Run(10f);
        return SceneScript.Instance.localPlayer;
    }

    [Fact]
    public void GuestButtonLoadsLobbyAsGuest()
    {
        Login().loginAsGuestBtn.onClick.Invoke();
        EngineHost.Frame();
        Assert.Equal("LoadScreen", SceneManager.GetActiveScene().name);
        var player = LobbyPlayer();
        Assert.True(player.IsGuest);
        Assert.StartsWith("Guest ", player.name);
        Assert.Equal("guest", player.userId);
        Assert.Empty(EngineHost.Exceptions);
    }
}
