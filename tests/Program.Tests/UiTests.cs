using System;
using System.Collections.Generic;
using System.Linq;
using Dissonance;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using WeldaRex;
using Xunit;
using Object = UnityEngine.Object;

// Settings, top menu and keys, voice chat, withdraw rewards and the small parts, in the Lobby as the example builds it.
public class UiTests : GameTest
{
    static SettingsUI Settings => SettingsUI.Instance;
    static TopMenuUI Menu => TopMenuUI.Instance;
    static Button MenuBtn(string name) => Menu.Get<Button>(name);

    static void Press(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Frame();
        EngineHost.SetKey(key, false);
        EngineHost.Frame();
    }

    static Player NextSession()
    {
        NetworkManager.singleton.StopHost();
        return Host("Lobby");
    }

    static Player JoinRemote()
    {
        EngineHost.ConnectRemoteClient().Send(new NetworkManagerCustom.CreateMMOCharacterDetails());
        EngineHost.Run(1f);
        return Object.FindObjectsOfType<Player>().Single(p => !p.isLocalPlayer);
    }

    static bool[] OpenPanels() => Menu.topUIElements.Select(p => p.container.activeSelf).ToArray();

    // J18
    [Fact]
    public void WithdrawShowsOnAFreshInstallAndItsOneDayCooldownCountsDown()
    {
        Host("Lobby");
        var withdraw = Object.FindObjectOfType<WithdrawlRewardsUI>();
        Menu.UpdateTaroRewardsText(1500);
        MenuBtn("dailyRewardsBtn").onClick.Invoke();
        EngineHost.Run(1.5f);
        Assert.True(withdraw.withdrawlBtn.gameObject.activeSelf);

        withdraw.withdrawlBtn.onClick.Invoke();
        EngineHost.Run(3f);
        Assert.False(withdraw.withdrawlBtn.gameObject.activeSelf);
        Assert.StartsWith("Withdrawl Refresh:\n23:59:5", withdraw.countdown.text);
    }

    [Fact]
    public void WithdrawNeedsFifteenHundredTaroAndAStoredCooldownRunsOnlyWhileOpen()
    {
        Host("Lobby");
        var withdraw = Object.FindObjectOfType<WithdrawlRewardsUI>();
        Menu.UpdateTaroRewardsText(1499);
        withdraw.withdrawlBtn.onClick.Invoke();
        Assert.Equal("Not enough TARO", withdraw.tokenAmountTxt.text);
        Assert.False(PlayerPrefs.HasKey("WithdrawlRefreshEndTime"));

        PlayerPrefs.SetString("WithdrawlRefreshEndTime", TimeSpan.FromSeconds(4).Ticks.ToString());
        MenuBtn("dailyRewardsBtn").onClick.Invoke();
        EngineHost.Run(2.5f);
        MenuBtn("dailyRewardsBtn").onClick.Invoke();
        EngineHost.Run(10f);
        Assert.Equal("Withdrawl Refresh:\n00:00:02", withdraw.countdown.text);
        MenuBtn("dailyRewardsBtn").onClick.Invoke();
        EngineHost.Run(4f);
        Assert.Equal("", withdraw.countdown.text);
        Assert.True(withdraw.withdrawlBtn.gameObject.activeSelf);
    }

    // J35
    [Fact]
    public void SettingsQualityIsSavedAndAppliedByTheLobby()
    {
        Host("Lobby");
        var lobby = Lobby.Instance;
        var levels = new (Toggle toggle, string name, int detail, bool plants)[]
        {
            (Settings.medToggle, "MedQuality", 1, true), (Settings.lowToggle, "LowQuality", 2, false),
            (Settings.ultraLowToggle, "UltraLowQuality", 4, false), (Settings.highToggle, "HighQuality", 0, true),
        };
        foreach (var level in levels)
        {
            level.toggle.isOn = true;
            Assert.Equal(level.name, PlayerPrefs.GetString("LobbyQualitySettings"));
            Assert.Equal(level.detail, lobby.detailSettings);
            Assert.Equal(level.plants, lobby.Get<GameObject>("details_plants").activeSelf);
            Assert.Equal(level.detail == 0, lobby.HQWater.activeSelf);
            Assert.Equal(level.detail != 0, lobby.LQWater.activeSelf);
            Assert.Equal(new[] { level.detail == 0, level.detail == 1, level.detail == 2, level.detail == 4 },
                new[] { Settings.highToggle.isOn, Settings.medToggle.isOn, Settings.lowToggle.isOn, Settings.ultraLowToggle.isOn });
        }
        Settings.lowToggle.isOn = true;
        NextSession();
        Assert.Equal(2, Lobby.Instance.detailSettings);
        Assert.True(Settings.lowToggle.isOn);
    }

    [Fact]
    public void SettingsResolutionAndFullScreenAreSavedAndReloaded()
    {
        Host("Lobby");
        Settings.resRightBtn.onClick.Invoke();
        Assert.Equal("1920 x 1080", Settings.selectedResolutionTxt.text);
        for (int i = 0; i < 4; i++) Settings.resLeftBtn.onClick.Invoke();
        Assert.Equal("480 x 270", Settings.selectedResolutionTxt.text);
        Settings.resRightBtn.onClick.Invoke();
        Assert.Equal(1920, Screen.width);
        Settings.resApplyBtn.onClick.Invoke();
        Assert.Equal((640, 360), (Screen.width, Screen.height));
        Settings.fullScreenToggle.isOn = false;
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);

        Screen.SetResolution(1920, 1080, true);
        NextSession();
        Assert.Equal((640, 360, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal("640 x 360", Settings.selectedResolutionTxt.text);
        Assert.False(Settings.fullScreenToggle.isOn);
        Settings.fullScreenToggle.isOn = true;
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);
    }

    [Fact]
    public void SettingsVolumesNameColourAndMicAreSavedAndReloaded()
    {
        var player = Host("Lobby");
        var comms = Object.FindObjectOfType<DissonanceComms>();
        Assert.True(comms.IsMuted);
        Settings.musicVolSlider.value = 0.2f;
        Settings.SFXVolSlider.value = 0.4f;
        Settings.voiceChatVolSlider.value = 0.6f;
        Assert.Equal((0.2f, 0.4f, 0.6f), (SceneScript.Instance.BGM.volume, Opsive.Shared.Audio.AudioManager.SFXVolumn, comms.RemoteVoiceVolume));
        Settings.Get<Button>("nameColorAqua").onClick.Invoke();
        Assert.Equal(new Color32(0, 160, 200, 255), (Color32)player.playerNameTag.color);
        Settings.toggleMic.isOn = true;
        Assert.False(comms.IsMuted);
        Assert.Equal("Microphone is now ON", GameMessageUI.Instance.Get<TMPro.TextMeshProUGUI>("text").text);

        player = NextSession();
        comms = Object.FindObjectOfType<DissonanceComms>();
        Assert.Equal((0.2f, 0.4f, 0.6f), (SceneScript.Instance.BGM.volume, Opsive.Shared.Audio.AudioManager.SFXVolumn, comms.RemoteVoiceVolume));
        Assert.Equal((0.2f, 0.4f, 0.6f), (Settings.musicVolSlider.value, Settings.SFXVolSlider.value, Settings.voiceChatVolSlider.value));
        Assert.Equal(new Color32(0, 160, 200, 255), (Color32)player.playerNameTag.color);
        Assert.False(comms.IsMuted);
        Assert.True(Settings.toggleMic.isOn);
    }

    [Fact]
    public void SettingsUnstuckMovesThePlayerThenWaitsSixtySeconds()
    {
        var player = Host("Lobby");
        player.SetPosition(new Vector3(50f, 0f, 50f));
        Settings.unstuckBtn.onClick.Invoke();
        Assert.Equal(5f, player.transform.position.z);
        Assert.Equal("Unstuck(60)", Settings.unstuckBtnText.text);

        player.SetPosition(new Vector3(50f, 0f, 50f));
        EngineHost.Run(59f);
        Settings.unstuckBtn.onClick.Invoke();
        Assert.Equal(50f, player.transform.position.z);
        Assert.Equal("Unstuck(1)", Settings.unstuckBtnText.text);
        EngineHost.Run(1.1f);
        Assert.Equal("Unstuck", Settings.unstuckBtnText.text);
        Settings.unstuckBtn.onClick.Invoke();
        Assert.Equal(5f, player.transform.position.z);
    }

    [Fact]
    public void SettingsTabsShowOneContainerEachAndLogoutAndQuitEndTheGame()
    {
        Host("Lobby");
        var tabs = new[] { Settings.qualityTabBtn, Settings.audioTabBtn, Settings.controlsTabBtn, Settings.miscTabBtn };
        for (int i = 0; i < 4; i++)
        {
            tabs[i].onClick.Invoke();
            var shown = new[] { Settings.qualityContainer, Settings.audioContainer, Settings.controlsContainer, Settings.miscContainer };
            var lines = new[] { Settings.qualityTabLineFocus, Settings.audioTabLineFocus, Settings.controlsTabLineFocus, Settings.miscTabLineFocus };
            Assert.Equal(Enumerable.Range(0, 4).Select(j => j == i), shown.Select(c => c.activeSelf));
            Assert.Equal(Enumerable.Range(0, 4).Select(j => j == i), lines.Select(c => c.activeSelf));
        }

        Settings.quitBtn.onClick.Invoke();
        Assert.True(Application.QuitRequested);
        Assert.Equal(1, PlayerPrefs.SaveCount);
        Assert.True(PlayerPrefs.HasKey("LobbyQualitySettings"));
        Application.QuitRequested = false;
        Settings.logoutBtn.onClick.Invoke();
        Assert.True(Logged("Logout"));
        Assert.False(PlayerPrefs.HasKey("LobbyQualitySettings"));
        Assert.True(Application.QuitRequested);
    }

    // J37
    [Fact]
    public void TopMenuButtonsOpenOnePanelAndCloseIt()
    {
        var player = Host("Lobby");
        Press(KeyCode.Escape);
        Assert.Equal(new[] { false, false, false, false }, OpenPanels());

        MenuBtn("settingsBtn").onClick.Invoke();
        Assert.Equal(new[] { true, false, false, false }, OpenPanels());
        Assert.True(Cursor.visible);
        Assert.False(player.playerCF2Input.enabled);
        Assert.True(MenuBtn("backgroundBtn").gameObject.activeSelf);
        MenuBtn("leaderboardsBtn").onClick.Invoke();
        Assert.Equal(new[] { false, true, false, false }, OpenPanels());
        MenuBtn("leaderboardsBtn").onClick.Invoke();
        Assert.Equal(new[] { false, false, false, false }, OpenPanels());
        Assert.False(Cursor.visible);
        Assert.True(player.playerCF2Input.enabled);

        MenuBtn("NFTBtn").onClick.Invoke();
        Assert.Equal(new[] { false, false, true, false }, OpenPanels());
        MenuBtn("backgroundBtn").onClick.Invoke();
        Assert.Equal(new[] { false, false, false, false }, OpenPanels());
        Assert.False(MenuBtn("backgroundBtn").gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TopMenuCountersShowTheServersTicketAndTaroReplies()
    {
        var player = Host("Lobby");
        Assert.True(Menu.container.activeSelf);
        void Reply(string rpc, params object[] args) =>
            typeof(Player).GetMethod(rpc, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(player, new object[] { player.connectionToClient }.Concat(args).ToArray());
        Reply("Target_SetClientTickets", 12u, "HighStriker");
        Reply("Target_GetTaroAmount", 1600u);
        Assert.Equal("12x", Menu.Get<TMPro.TextMeshProUGUI>("blueTicketNum").text);
        Assert.Equal("1600x", Menu.taroTokensAwardsNum.text);
        Assert.Equal(12u, player.currentTicketsCount);
    }

    [Fact]
    public void KeysSwitchPanelsCursorMicAndInteract()
    {
        var player = Host("Lobby");
        Press(KeyCode.Escape);
        var keys = new[] { KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4 };
        for (int i = 0; i < 4; i++)
        {
            Press(keys[i]);
            Assert.Equal(Enumerable.Range(0, 4).Select(j => j == i), OpenPanels());
        }
        Press(KeyCode.Escape);
        Assert.Equal(new[] { false, false, false, false }, OpenPanels());
        Assert.False(Cursor.visible);

        var inputCanvas = ControlsController.Instance.Get<GameObject>("inputCanvas");
        EngineHost.SetKey(KeyCode.B, true);
        EngineHost.Run(0.2f);
        Assert.True(Cursor.visible && inputCanvas.activeSelf && !player.playerCF2Input.enabled);
        EngineHost.SetKey(KeyCode.B, false);
        EngineHost.Frame();
        Assert.False(Cursor.visible || inputCanvas.activeSelf || !player.playerCF2Input.enabled);
        Press(KeyCode.V);
        Assert.Equal((true, CursorLockMode.None), (Cursor.visible, Cursor.lockState));
        Press(KeyCode.V);
        Assert.Equal((false, CursorLockMode.Locked), (Cursor.visible, Cursor.lockState));

        var comms = Settings.voiceChat;
        Press(KeyCode.M);
        Assert.False(comms.IsMuted);
        Press(KeyCode.M);
        Assert.True(comms.IsMuted);
        EngineHost.SetButton("ToggleMic", true);
        EngineHost.Run(0.5f);
        Assert.False(comms.IsMuted);
        EngineHost.SetButton("ToggleMic", false);
        EngineHost.Frame();
        Assert.True(comms.IsMuted);
        Assert.Equal(1, PlayerPrefs.GetInt("IsMicMuted"));

        Press(KeyCode.F);
        Assert.True(Logged("currentInteractableAction: "));
        Assert.Empty(EngineHost.Exceptions);
    }

    // J38
    [Fact]
    public void VoiceReachesANearbyPlayerWhoseNameTagGrowsWhileSpeaking()
    {
        var local = Host("Lobby");
        var remote = JoinRemote();
        var voice = remote.GetComponent<VoiceBroadcastTrigger>();
        Settings.ToggleMute(0);
        var zone = remote.GetComponent<SphereCollider>();
        Assert.Equal(10f, zone.radius);
        EngineHost.TriggerEnter(zone, local.GetComponent<SphereCollider>());
        Assert.True(voice.IsTransmitting);
        EngineHost.TriggerExit(zone, local.GetComponent<SphereCollider>());
        Assert.False(voice.IsTransmitting);

        var state = Object.FindObjectOfType<DissonanceComms>().FindPlayer(remote.PlayerId);
        state.IsSpeaking = true;
        EngineHost.Run(0.6f);
        Assert.Equal(1.3f, remote.playerNameTag.transform.localScale.x, 3);
        state.IsSpeaking = false;
        EngineHost.Run(0.6f);
        Assert.Equal(1f, remote.playerNameTag.transform.localScale.x, 3);
    }

    [Fact]
    public void VoiceOwnTagNeverGrowsMuteSilencesAndTheRadiusCanChange()
    {
        var local = Host("Lobby");
        var remote = JoinRemote();
        Object.FindObjectOfType<DissonanceComms>().FindPlayer(local.PlayerId).IsSpeaking = true;
        EngineHost.Run(0.6f);
        Assert.Equal(1f, local.playerNameTag.transform.localScale.x, 3);
        Assert.False(local.GetComponent<VoiceBroadcastTrigger>().IsTransmitting);

        var zone = remote.GetComponent<SphereCollider>();
        EngineHost.TriggerEnter(zone, local.GetComponent<SphereCollider>());
        Assert.False(remote.GetComponent<VoiceBroadcastTrigger>().IsTransmitting);
        remote.SetVoiceRadius(25f);
        Assert.Equal(25f, zone.radius);
        remote.SetDefaultVoiceRadius();
        Assert.Equal(10f, zone.radius);
    }

    // J39
    [Fact]
    public void SmallPartsShakeTheCameraAndTurnRotators()
    {
        Host("Lobby");
        var cam = SceneKit.Add<ECCameraShake>("ShakeCam", null, c => { c.camTransform = c.transform; c.transform.localPosition = new Vector3(1f, 2f, 3f); });
        SceneKit.Add<ECCameraShakeCaller>("Blast", null, c => { c.ProjectileShakeDuration = 0.5f; c.ProjectileShakeAmount = 0.5f; });
        var drift = SceneKit.Add<ResetPosition>("Drifter");
        var loading = SceneKit.Add<LoadingRotator>("Loading", null, r => r.AnimationSpeed = 90f);
        var spin = SceneKit.Add<CCRotateDirect>("Spinner", null, r => r.ExModes = CCRotateDirect.ExMode.script);
        var item = SceneKit.Add<RotateItem>("Item");
        EngineHost.Run(0.1f);
        float shake = Vector3.Distance(cam.transform.localPosition, new Vector3(1f, 2f, 3f));
        Assert.InRange(shake, 0.0001f, 0.5f);
        drift.transform.position = new Vector3(0f, 0f, 6f);
        EngineHost.Run(0.9f);
        Assert.Equal(new Vector3(1f, 2f, 3f), cam.transform.localPosition);
        Assert.Equal(Vector3.zero, drift.transform.position);
        Assert.Equal(270f, loading.transform.eulerAngles.z, 0);
        Assert.Equal(10f, spin.transform.eulerAngles.y, 0);
        Assert.Equal(30f, item.transform.eulerAngles.y, 0);
        Assert.Equal(Mathf.Sin(Time.time) * 0.5f, item.transform.localPosition.y, 1);
    }

    [Fact]
    public void SmallPartsPlayLightsAndAnimationsAndActOnTriggers()
    {
        Host("Lobby");
        var light = SceneKit.Add<CCDanceLightDelay>("DanceLight", null, l => l.gameObject.AddComponent<Animation>());
        var fan = SceneKit.Add<CCRotateDirect>("Fan", null, r => { r.gameObject.AddComponent<Animation>(); r.Inverse = "Back"; r.IsInverse = true; });
        EngineHost.Run(1.6f);
        Assert.True(light.GetComponent<Animation>().isPlaying);
        Assert.True(fan.GetComponent<Animation>().IsPlaying("Back"));

        Collider Body(string name) => SceneKit.Add<BoxCollider>(name);
        var sink = SceneKit.Add<DestroyOnTrigger>("Sink", null, d => d.nameToDestroy = "Balloon").gameObject.AddComponent<BoxCollider>();
        var balloon = Body("Balloon");
        var rock = Body("Rock");
        EngineHost.TriggerEnter(sink, balloon);
        EngineHost.TriggerEnter(sink, rock);
        EngineHost.Frame();
        Assert.True(balloon == null && rock != null);

        var door = SceneKit.Add<PlayAnimOnTrigger>("Door", null, d => { d.PlayAnim = "Open"; d.OtherColliderName = "Player"; d.isTriggerOnceOnly = true; });
        var doorZone = door.gameObject.AddComponent<BoxCollider>();
        EngineHost.TriggerEnter(doorZone, rock);
        Assert.False(door.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        EngineHost.TriggerEnter(doorZone, Body("Player"));
        Assert.True(door.animator.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        door.animator.Play("Closed");
        EngineHost.TriggerEnter(doorZone, Body("Player"));
        Assert.True(door.animator.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
    }

    [Fact]
    public void SmallPartsWheelExampleSpinsUpToItsLimitAndShowsMotion()
    {
        Host("Lobby");
        var wheel = SceneKit.Add<ExampleWheelController>("Wheel", null, w => { w.gameObject.AddComponent<Rigidbody>(); w.acceleration = 10f; });
        var body = wheel.GetComponent<Rigidbody>();
        EngineHost.SetKey(KeyCode.UpArrow, true);
        EngineHost.Run(1f);
        Assert.Equal(-10f, body.angularVelocity.x, 0);
        Assert.Equal(0.1f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"), 1);
        EngineHost.Run(15f);
        Assert.Equal(-100f, body.angularVelocity.x, 3);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        EngineHost.SetKey(KeyCode.UpArrow, false);
        EngineHost.SetKey(KeyCode.DownArrow, true);
        EngineHost.Run(5f);
        Assert.Equal(-50f, body.angularVelocity.x, 0);
    }

    [Fact]
    public void SmallPartsConfigAndUtilities()
    {
        Host("Lobby");
        string dir = Application.dataPath + "/Scripts";
        System.IO.Directory.CreateDirectory(dir + "/Multiplayer/Override");
        System.IO.File.WriteAllText(dir + "/Multiplayer/Override/EditorUserConfig.json", "{\"username\":\"ann\",\"gamePort\":7777}");
        EditorUserConfig.Instance = null;
        try { Assert.Equal(("ann", 7777, -1), (EditorUserConfig.Instance.username, EditorUserConfig.Instance.gamePort, EditorUserConfig.Instance.tcpGamePort)); }
        finally { System.IO.Directory.Delete(dir, true); }
        EditorUserConfig.Instance = null;
        Assert.Equal("", EditorUserConfig.Instance.username);

        var root = new GameObject("Root").transform;
        var deep = SceneKit.Child(SceneKit.Child(SceneKit.Child(root, "A").transform, "B").transform, "Hat").transform;
        SceneKit.Child(root, "C");
        Assert.Same(deep, root.FindDescendentTransform("Hat"));
        Assert.Null(root.FindDescendentTransform("Shoe"));

        Assert.Same(deep, deep.gameObject.GetAddComponent<Transform>());
        var added = deep.gameObject.GetAddComponent<BoxCollider>();
        Assert.Same(added, deep.gameObject.GetAddComponent<BoxCollider>());
        Assert.Null(((GameObject)null).GetAddComponent<BoxCollider>());
        Assert.True(ObjectUtils.Is(added, out Collider asCollider) && asCollider == added);
        Assert.False(ObjectUtils.Is("x", out Collider none) || none != null);
        deep.gameObject.layer = 3;
        Assert.True(deep.gameObject.IsInLayerMask(0b1010));
        Assert.False(deep.gameObject.IsInLayerMask(0b0110));
    }

    [Fact]
    public void SmallPartsMultiplayerManagerKeepsOneAndCheatDetectorJails()
    {
        var player = Host("Lobby");
        GameObject Hidden(string name) { var g = new GameObject(name); g.SetActive(false); return g; }
        var first = SceneKit.Add<MultiplayerManager>("Multiplayer", null, m => m.gameObjects = new[] { Hidden("Net") });
        var second = SceneKit.Add<MultiplayerManager>("Multiplayer2", null, m => m.gameObjects = new[] { Hidden("Net2") });
        EngineHost.Frame();
        Assert.True(first.gameObjects[0].activeSelf && second == null && MultiplayerManager.Instance == first);
        Assert.False(GameObject.Find("Net2") != null && GameObject.Find("Net2").activeSelf);

        var detector = SceneKit.Add<CheatDetector>("CheatDetector");
        player.SetPosition(new Vector3(50f, 0f, 50f));
        detector.InjectionDetectorHandler();
        Assert.Equal(Lobby.Instance.Get<Transform>("jailLocation").position, player.transform.position);
        Assert.False(Settings.unstuckBtn.gameObject.activeSelf);
        NextSession();
        Assert.True(detector != null);
    }
}
