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

    // Loads a scene as the game does and runs the frame that builds it and the one that starts its scripts,
    // so players join a started scene.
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
        // The scene opens on the wallet and guest choices; the other pages start hidden.
        foreach (var page in new[] { "createAccountContainer", "loginContainer", "loginWithPasswordContainer", "linkWalletContainer",
            "EmailLoginFlow", "web3QRContainer", "web3IOSContainer", "web3AndroidContainer" })
            login.Get<GameObject>(page).SetActive(false);
        // Both password fields start masked; the eye button shows them.
        login.Get<TMPro.TMP_InputField>("createPasswordInput").contentType = login.Get<TMPro.TMP_InputField>("loginPasswordInput").contentType = TMPro.TMP_InputField.ContentType.Password;
        // The login page's log out, log out and quit, and reset password buttons, wired to LoginUI's handlers.
        foreach (var (label, click) in new (string, UnityEngine.Events.UnityAction)[] { ("LogoutBtn", login.LoginPage_LogoutWalletBtnPressed),
            ("LogoutAndQuitBtn", login.LoginPage_LogoutWalletAndQuitBtnPressed), ("ResetPasswordBtn", login.ResetPasswordBtnPressed) })
            Add<UnityEngine.UI.Button>(label, login.Get<GameObject>("loginWithPasswordContainer").transform).onClick.AddListener(click);
        // The auth kit sits under Web3, which keeps it (and the signed-in user) across scene loads.
        Add<Sylatia.Web3>("Web3", null, w => { w.authKit = Add<MoralisAppManager>("MoralisAppManager", w.transform).gameObject; w.view = login.gameObject; });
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
        var canvas = GameObject.FindGameObjectWithTag("UICanvas").transform;
        Add<FPSQualityDetectorUI>("FPSQualityDetectorUI", canvas);
        Object.FindObjectOfType<YouDiedUI>().secondsBeforeReturn = 3f;
        // The town groups start hidden: the staged reveal turns them on one by one.
        foreach (var g in new[] { lobby.houses, lobby.stones, lobby.ocean, lobby.trees, lobby.plants, lobby.environment, lobby.mountains, lobby.portals, lobby.NPCs }) g.SetActive(false);
        var portals = new System.Collections.Generic.Dictionary<string, Transform>();
        foreach (var (dest, x) in new[] { ("Carnival", -4f), ("HallOfHeroes", 4f), ("Disco", 0f), ("BSCNews", 8f) })
            portals[dest] = Trigger(dest + "Portal", lobby.portals.transform, dest + "_PortalEnter", dest + "_PortalExit", new Vector3(x, 0f, 14f)).transform;
        Add<PortalsController>("PortalsController", null, p =>
        {
            p.CarnivalPortal = portals["Carnival"].gameObject;
            p.HallOfHeroesPortal = portals["HallOfHeroes"].gameObject;
            p.DiscoPortal = portals["Disco"].gameObject;
            p.BSCAMAPortal = portals["BSCNews"].gameObject;
        });
        Trigger("SaveLocationTrigger", lobby.environment.transform, "SaveLocation", "", new Vector3(0f, 0f, 8f));
        var door = Child(lobby.houses.transform, "Door").AddComponent<Suntail.Door>();
        Add<DoorColliderTrigger>("DoorTrigger", door.transform, t =>
        {
            t.collideWithTag = "CharacterTriggerCollider";
            t.eventName = "DoorInteractionEnabled";
            t.eventTriggerExitName = "DoorInteractionDisabled";
            t.door = door;
            t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        });
        NPC<NPCLobbyBlacksmith>("Blacksmith", lobby, "BlackSmith", new Vector3(-6f, 0f, 6f));
        NPC<NPCLobbyRabbit>("Rabbit", lobby, "Rabbit", new Vector3(6f, 0f, 6f));
        var guideUI = Add<LobbyNPCDialogsUI>("LobbyNPCDialogsUI", canvas).Get<GameObject>("lobbyGuideUI");
        GameObject options = Child(guideUI.transform, "Options"), directions = Child(guideUI.transform, "Directions");
        var guide = NPC<NPCLobbyGuide>("TownGuide", lobby, "Guide", new Vector3(0f, 0f, 10f), g =>
        {
            g.gameObject.AddComponent<CharacterNPC>();
            g.Set("interactionContainerUI", guideUI);
            g.Set("optionsUI", options);
            g.Set("portalsDirectionsUI", directions);
            g.Set("howToEarnUI", Child(guideUI.transform, "HowToEarn"));
            g.Set("portalPositionCarnival", portals["Carnival"]);
            g.Set("portalPositionHallOfHeroes", portals["HallOfHeroes"]);
            g.Set("portalPositionDisco", portals["Disco"]);
        });
        foreach (var (parent, label, click) in new (GameObject, string, UnityEngine.Events.UnityAction)[] {
            (options, "WhereAmI", guide.UIWhereAmISelected), (options, "HowToEarn", guide.UIHowToEarnSelected),
            (options, "Directions", guide.UIDirectionsSelected), (options, "Close", guide.InteractionEnded),
            (directions, "Carnival", guide.UIPortalCarnival), (directions, "HallOfHeroes", guide.UIPortalHallOfHeroes), (directions, "Disco", guide.UIDisco) })
            Add<UnityEngine.UI.Button>(label, parent.transform).onClick.AddListener(click);
    }

    // A player trigger that sends its enter and exit events to the scene script.
    static SceneColliderHandler Trigger(string name, Transform parent, string enter, string exit, Vector3 at) =>
        Add<SceneColliderHandler>(name, parent, h =>
        {
            h.transform.localPosition = at;
            h.eventName = enter;
            h.eventTriggerExitName = exit;
            h.collideWithPlayer = true;
            h.gameObject.AddComponent<SphereCollider>().isTrigger = true;
        });

    // A lobby NPC: look-at, speech bubble (small, medium, emoji) and its proximity trigger.
    static T NPC<T>(string name, Lobby lobby, string events, Vector3 at, System.Action<T> wire = null) where T : NPCBase =>
        Add<T>(name, lobby.NPCs.transform, n =>
        {
            n.transform.localPosition = at;
            n.gameObject.AddComponent<NPCLookAtTarget>();
            n.Set("chatBubble", Add<ChatBubble>("ChatBubble", n.transform, b => EngineHost.FillReferences(b, 2, 3)));
            n.Set("colliderDetector", Trigger(name + "Trigger", n.transform, events + "NPCInteractionEnabled", events + "NPCInteractionDisabled", Vector3.zero).gameObject);
            wire?.Invoke(n);
        });
}
