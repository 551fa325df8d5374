// The start's scene builders: one per scene the game loads, each adding the scene's real components and
// wiring what the code needs beyond blank placeholders. Login is first, as scene 0 in the build.
using UnityEngine;
using UnityEngine.SceneManagement;
using static SceneKit;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("Login", Login);
        EngineHost.RegisterScene("LoadScreen", LoadScreen);
        EngineHost.RegisterScene("Lobby", Lobby);
        EngineHost.RegisterScene("Carnival", Carnival);
        EngineHost.RegisterScene("Disco", Disco);
        EngineHost.RegisterScene("HallOfHeroes", HallOfHeroes);
        EngineHost.RegisterScene("HackAndSlash", HackAndSlash);
        EngineHost.RegisterScene("WorldMap", WorldMap);
        EngineHost.RegisterScene("CharacterTest", CharacterTest);
    }

    // Loads a scene as the game does and runs the frame that builds it and the one where its objects start,
    // as they have before any player joins.
    public static void Load(string name)
    {
        SceneManager.LoadScene(name);
        EngineHost.Frame();
        EngineHost.Frame();
    }

    static void Login()
    {
        Add<Camera>("Main Camera").tag = "MainCamera";
        Add<GameModel>("GameModel");
        var canvas = Add<Canvas>("UICanvas");
        canvas.tag = "UICanvas";
        var login = Add<LoginUI>("LoginUI", canvas.transform);
        var kit = Add<MoralisAppManager>("MoralisAppManager");
        Add<Sylatia.Web3>("Web3", null, w => { w.authKit = kit.gameObject; w.view = login.gameObject; });
        Add<GameMessageUI>("GameMessageUI", canvas.transform);
    }

    static void LoadScreen()
    {
        Add<Camera>("Main Camera").tag = "MainCamera";
        Add<LoadScreen>("LoadScreen");
    }

    static void Lobby()
    {
        var lobby = GameScene<Lobby>("Lobby");
        Add<FPSQualityDetectorUI>("FPSQualityDetectorUI", lobby.UICanvas?.transform);
    }
}
