/*
 * Runs one networked player: the owning client builds its appearance and name, and a Mirror
 * command sends them to the server, which rebroadcasts them so every client applies them to the
 * matching Player. Awake sets up a proximity voice trigger and turns locomotion off. Start, and
 * Init once the camera is cloned, turn input, locomotion, IK and spring bones on only for the
 * local player. Each frame the local player's button presses become animation names, which the
 * server relays to other clients through an RPC. Server-side async methods read and write per-user
 * records (tickets, wheel spin time, cheat flag, leaderboard rows) through Moralis and answer the
 * requesting client with TargetRpc calls.
 */
using System.Collections;
using System.Collections.Generic;
using Opsive.UltimateCharacterController.Camera;
using UnityEngine;
using Mirror;
using Opsive.Shared.Input;
using Opsive.Shared.Input.ControlFreak;
using Opsive.Shared.Events;
using WeldaRex;
using Dissonance;
using Drawing;
using Dissonance.Integrations.MirrorIgnorance;
using System.Linq;
using Opsive.UltimateCharacterController.Character;
using ControlFreak2;
using Unity.Animations.SpringBones;
using Smooth;

using TMPro;
using Animancer;
using UnityEngine.UI;
using QRCoder;
using UnityEngine.UI.Extensions;

using System;
using System.Threading.Tasks;
using ServerScripts;

/// <summary>
/// Unity adds these components automatically when Player is attached and will not let them be
/// removed while Player is present.
/// </summary>
[RequireComponent(typeof(NetworkIdentity))]
[RequireComponent(typeof(SmoothSyncMirror))]
[RequireComponent(typeof(AnimancerComponent))]
[RequireComponent(typeof(PlayerAnimations))]
public class Player : MirrorIgnorancePlayer
{
    /// <summary>
    /// Read in HandlePlayerMovement, where its AbilityIndex decides whether movement sends "swim"
    /// or "walk"/"run".
    /// </summary>
    AnimatorMonitor animatorMonitor { get; set; }
    /// <summary>
    /// Carried as the argument of SendCharDataToServer and Rpc_UpdateIdentityLooks. Its indices are
    /// copied from RandomChibiFeatures on the sender and back into it on receivers. For a player
    /// without chibi features only userId, displayName and prefabName are filled, so the ints
    /// arrive as 0 and the bools as false; receivers without chibi features ignore them anyway.
    /// </summary>
    public struct CharacterCreationDetails : NetworkMessage
    {
        public string userId;
        public string displayName;
        public string prefabName;
        public int currentClothesMatIndex;
        public int currentClothesBottomMatIndex;
        public int skinColorIndex;
        public int faceIndex;
        public int eyeColorIndex;
        public int eyeTypeIndex;
        public int hairSetIndex;
        public int hairSetColor;
        public int acc0Index;
        public int acc1Index;
        public int acc2Index;
        public bool isShowAcc0;
        public bool isShowAcc1;
        public bool isShowAcc2;
    }
    /// <summary>
    /// Compared with animatorMonitor.AbilityIndex. On a match, the movement buttons send "swim" in
    /// place of "run" or "walk".
    /// </summary>
    const int swimAbilityIndex = 301;
    /// <summary>
    /// Template for the player camera. Init clones it and then deactivates it, so only the clone is
    /// live.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject CharacterCameraContainer;
    /// <summary>
    /// Turned each frame by HandlePlayerNameDisplay to face the scene camera.
    /// </summary>
    [SerializeField]
    private UnityEngine.GameObject playerNameContainer;
    [SerializeField]
    public TextMeshProUGUI playerNameTag;

    [SerializeField]
    public PlayerAnimations playerAnimations;

    /// <summary>
    /// Optional. When it is null the avatar has no randomizable features: isChibi returns false,
    /// and appearance fields are neither sent nor applied.
    /// </summary>
    [SerializeField]
    RandomChibiFeatures chibiFeatures;
    [SerializeField]
    public UltimateCharacterLocomotion locomotion;
    [SerializeField]
    public Transform NPCLookAtLocation;

    SpeakerIndicatorNameBlink speakerIndicator { get; set; }

    public GameObject currentMainCamClone { get; set; }

    public ControlFreakInput playerCF2Input { get; set; }

    public UltimateCharacterLocomotionHandler locomotionHandler { get; set; }
    public bool IsWeaponDamageEnabled { get; set; }
    /// <summary>
    /// Client copy of the ticket balance most recently pushed by the server through
    /// Target_SetClientTickets; only SetTicketCount writes it.
    /// </summary>
    public uint currentTicketsCount { get; set; }
    public string displayName { get; set; }
    public string userId { get; set; }
    /// <summary>
    /// Built once in initChibiWithName on the owning client. Receivers apply incoming details to
    /// chibiFeatures and the name fields, not to this property.
    /// </summary>
    public CharacterCreationDetails characterDetails { get; set; }
    /// <summary>
    /// Copied from MoralisAppManager. It stays false when that manager is absent, even though the
    /// user id then becomes "guest".
    /// </summary>
    public bool IsGuest { get; set; }

    public CameraController cameraController { get; set; }

    /// <summary>
    /// Default radius of the voice trigger sphere. Awake applies it, and SetDefaultVoiceRadius
    /// restores it after SetVoiceRadius.
    /// </summary>
    const int voiceRadius = 10;

    SphereCollider voiceTriggerCollider { get; set; }

    /// <summary>
    /// Locomotion is disabled here. Start enables it, and EnableDisableLocalVsRemotePlayerParms
    /// then leaves it enabled only for the local player.
    /// </summary>
    void Awake()
    {
        SetupVoiceChat();
        animatorMonitor = GetComponent<AnimatorMonitor>();
        playerCF2Input = GetComponent<ControlFreakInput>();
        locomotionHandler = GetComponent<UltimateCharacterLocomotionHandler>();
        locomotion.enabled = false;
    }
    void SetupVoiceChat()
    {
        // GetAddComponent reuses an existing SphereCollider if there is one. Being a trigger, the
        // sphere causes no physical collisions; with UseColliderTrigger on, it sets the range in
        // which this player's voice is broadcast.
        voiceTriggerCollider = gameObject.GetAddComponent<SphereCollider>();
        voiceTriggerCollider.radius = voiceRadius;
        voiceTriggerCollider.isTrigger = true;
        // Dissonance broadcast settings: transmit on voice activation, gated by the collider
        // trigger above, and send the speaker's position along with the audio.
        VoiceBroadcastTrigger voiceBroadcastTrigger = gameObject.GetAddComponent<VoiceBroadcastTrigger>();
        voiceBroadcastTrigger.ChannelType = CommTriggerTarget.Self;
        voiceBroadcastTrigger.Mode = CommActivationMode.VoiceActivation;
        voiceBroadcastTrigger.UseColliderTrigger = true;
        voiceBroadcastTrigger.BroadcastPosition = true;

        // Gets the same name tag that the rest of this class writes to, so the indicator acts on
        // the visible label.
        speakerIndicator = gameObject.GetAddComponent<SpeakerIndicatorNameBlink>();
        speakerIndicator.playerNameTag = playerNameTag;
    }
    public void SetDefaultVoiceRadius()
    {
        voiceTriggerCollider.radius = voiceRadius;
    }
    /// <summary>
    /// Overrides the radius until SetDefaultVoiceRadius is called. The value is used as given, with
    /// no clamping.
    /// </summary>
    public void SetVoiceRadius(float size)
    {
        voiceTriggerCollider.radius = size;
    }
    /// <summary>
    /// Locomotion is enabled before the local/remote split, which turns it off again on remote
    /// copies. Assigning transform.parent keeps the world pose while grouping players under
    /// PlayersContainer.
    /// </summary>
    void Start()
    {
        locomotion.enabled = true;
        EnableDisableLocalVsRemotePlayerParms();
        LoadNameColor();
        transform.parent = SceneScript.Instance.PlayersContainer.transform;
    }

    /// <summary>
    /// Shared by Start and Init. Remote copies have their animator culled completely, spring bones
    /// disabled, and gameplay input, input handling, the locomotion handler, locomotion, its
    /// collider layer and IK switched off. The local copy keeps all of these and always animates,
    /// even when off screen.
    /// </summary>
    private void EnableDisableLocalVsRemotePlayerParms()
    {
        EnableDisablePlayerDetails(isLocalPlayer);
        if (isLocalPlayer)
        {
            GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
        }
        else
        {
            GetComponent<Animator>().cullingMode = AnimatorCullingMode.CullCompletely;
            EnableDisableBones(false);
        }

        // Fires the Opsive event on the locomotion object so listeners there switch gameplay input
        // on only for the owner.
        Opsive.Shared.Events.EventHandler.ExecuteEvent(locomotion, "OnEnableGameplayInput", isLocalPlayer);
        playerCF2Input.enabled = isLocalPlayer;
        locomotionHandler.enabled = isLocalPlayer;
        locomotion.EnableColliderCollisionLayer(isLocalPlayer);
        locomotion.enabled = isLocalPlayer;
        GetComponent<Opsive.UltimateCharacterController.Character.CharacterIK>().enabled = isLocalPlayer;
    }
    /// <summary>
    /// Moves the character through the locomotion component rather than the transform, then shows
    /// the on-screen controls with both flags set to true.
    /// </summary>
    public void SetPositionRotation(Vector3 inPos, Quaternion inRot)
    {
        locomotion.SetPositionAndRotation(inPos, inRot);
        ControlsController.Instance.ShowHideInputControls(true, true);
    }
    public void SetPosition(Vector3 inPos)
    {
        locomotion.SetPosition(inPos);
        ControlsController.Instance.ShowHideInputControls(true, true);
    }
    /// <summary>
    /// Order matters. Other cameras are closed first. The template is activated so the clone starts
    /// active, then deactivated again. The clone is detached to the scene root so it does not move
    /// with the player. SceneScript receives it before its CameraController is cached, and the
    /// local/remote setup runs again afterwards.
    /// </summary>
    public void Init()
    {
        SceneScript.Instance.CloseAllCameras();
        CharacterCameraContainer.gameObject.SetActive(true);
        currentMainCamClone = Instantiate(CharacterCameraContainer);
        CharacterCameraContainer.gameObject.SetActive(false);
        currentMainCamClone.transform.parent = null;
        SceneScript.Instance.InitPlayerCamera(currentMainCamClone);
        cameraController = currentMainCamClone.GetComponent<CameraController>();
        EnableDisableLocalVsRemotePlayerParms();
    }
    /// <summary>
    /// Spring bones are considered only when isEnable is true and a quality key is stored. High and
    /// Med enable them, Low and UltraLow disable them. A missing key or any other value leaves the
    /// bones untouched and passes false to UpdateDetails. A remote copy (isEnable false) always
    /// passes false here; its bones are switched off separately in
    /// EnableDisableLocalVsRemotePlayerParms.
    /// </summary>
    public void EnableDisablePlayerDetails(bool isEnable)
    {
        bool isEnableBones = false;
        if (isEnable && PlayerPrefs.HasKey("LobbyQualitySettings"))
        {
            if (PlayerPrefs.GetString("LobbyQualitySettings") == "HighQuality")
            {
                isEnableBones = true;
                EnableDisableBones(true);
            }
            else if (PlayerPrefs.GetString("LobbyQualitySettings") == "MedQuality")
            {
                isEnableBones = true;
                EnableDisableBones(true);
            }
            else if (PlayerPrefs.GetString("LobbyQualitySettings") == "LowQuality")
            {
                isEnableBones = false;
                EnableDisableBones(false);
            }
            else if (PlayerPrefs.GetString("LobbyQualitySettings") == "UltraLowQuality")
            {
                isEnableBones = false;
                EnableDisableBones(false);
            }
        }

        PlayerDetails details = GetComponent<PlayerDetails>();
        if (details != null)
        {
            details.UpdateDetails(isEnableBones);
        }
    }

    /// <summary>
    /// The stored colour is kept without a leading '#', so one is added before parsing. For
    /// example, "FF0000" becomes "#FF0000", which parses to red. If parsing fails, the tag keeps
    /// its current colour.
    /// </summary>
    private void LoadNameColor()
    {
        if (PlayerPrefs.HasKey("PlayerNameColor"))
        {
            Color parsedColor;
            if (ColorUtility.TryParseHtmlString("#" + PlayerPrefs.GetString("PlayerNameColor"), out parsedColor))
                playerNameTag.color = parsedColor;
        }
    }
    /// <summary>
    /// Mirror calls this only on the owning client. The local player is registered with SceneScript
    /// before identity is resolved. Without MoralisAppManager the name becomes "User: n" with n
    /// from 0 to 9999 (the int Random.Range excludes 10000), the id becomes "guest", and IsGuest
    /// stays false.
    /// </summary>
    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();

        SceneScript.Instance.SetLocalPlayer(this);
        if (MoralisAppManager.Instance == null)
        {
            Debug.Log("Moralis not detected");
            initChibiWithName("User: " + UnityEngine.Random.Range(0, 10000).ToString(), "guest");
            return;
        }

        IsGuest = MoralisAppManager.Instance.IsGuest;
        displayName = MoralisAppManager.Instance.GetPlayerDisplayName();
        userId = MoralisAppManager.Instance.GetUserId();

        Debug.Log("The player's DisplayName profile data is: " + displayName);

        initChibiWithName(displayName, userId);
    }

    /// <summary>
    /// Toggles every SpringBone on an active GameObject under this player. Bones on inactive
    /// objects keep their current enabled state.
    /// </summary>
    void EnableDisableBones(bool isEnable)
    {
        List<SpringBone> springBones = GetComponentsInChildren<Unity.Animations.SpringBones.SpringBone>().ToList();
        foreach (var s in springBones)
        {
            if (s.gameObject.activeSelf)
            {
                s.enabled = isEnable;
            }
        }
    }

    /// <summary>
    /// Runs on the owning client. It randomizes the appearance when chibi features exist, snapshots
    /// the result into characterDetails, sets the name tag and sends the snapshot to the server.
    /// The server's RPC reaches every client, this one included, where SetPlayerDetails applies the
    /// same values again.
    /// </summary>
    void initChibiWithName(string name, string userId)
    {
        displayName = name;
        this.userId = userId;

        if (chibiFeatures)
        {
            chibiFeatures.randomizeFeatures();

            characterDetails = new CharacterCreationDetails
            {
                userId = this.userId,
                displayName = displayName,
                prefabName = this.gameObject.name,
                currentClothesMatIndex = chibiFeatures.currentClothesMatIndex,
                currentClothesBottomMatIndex = chibiFeatures.currentClothesBottomMatIndex,
                skinColorIndex = chibiFeatures.skinColorIndex,
                faceIndex = chibiFeatures.faceIndex,
                eyeColorIndex = chibiFeatures.eyeColorIndex,
                eyeTypeIndex = chibiFeatures.eyeTypeIndex,
                hairSetIndex = chibiFeatures.hairSetIndex,
                hairSetColor = chibiFeatures.hairSetColor,
                acc0Index = chibiFeatures.acc0Index,
                acc1Index = chibiFeatures.acc1Index,
                acc2Index = chibiFeatures.acc2Index,
                isShowAcc0 = chibiFeatures.isShowAcc0,
                isShowAcc1 = chibiFeatures.isShowAcc1,
                isShowAcc2 = chibiFeatures.isShowAcc2,
            };
        }
        else
            characterDetails = new CharacterCreationDetails
            {
                userId = this.userId,
                displayName = displayName,
                prefabName = this.gameObject.name,
            };
        // The local tag is set right away, without waiting for the RPC to return.
        playerNameTag.text = displayName;
        SendCharDataToServer(netIdentity, characterDetails);
    }
    public void SetPlayerIsWeaponDamageEnabled(bool in_atk)
    {
        IsWeaponDamageEnabled = in_atk;
    }
    public void ShowHideDisplayName(bool in_enable)
    {
        playerNameTag.enabled = in_enable;
    }
    /// <summary>
    /// Runs for every player copy each frame. LookAt points the container's forward axis at the
    /// scene camera, so name tags turn toward the viewer.
    /// </summary>
    void HandlePlayerNameDisplay()
    {
        if (SceneScript.Instance != null)
        {
            if (SceneScript.Instance.sceneCamera)
            {
                playerNameContainer.transform.LookAt(SceneScript.Instance.sceneCamera.transform);
            }
        }
    }

    /// <summary>
    /// Only the owner with an active ControlFreak2 rig sends commands. Branches are checked in
    /// order, so a release wins over a press in the same frame. Releasing Horizontal while Vertical
    /// is still held sends "idle" that frame. The owner only stops its own Animancer playback,
    /// because isIncludeSelf false makes the RPC play the clip only on other clients.
    /// </summary>
    void HandlePlayerMovement()
    {
        if (CF2Input.activeRig != null && isLocalPlayer)
        {
            if (CF2Input.GetButtonUp("Change Speeds") || CF2Input.GetButtonUp("Horizontal") || CF2Input.GetButtonUp("Vertical"))
            {
                if (isLocalPlayer)
                {
                    playerAnimations.StopAnimations();
                }
                PlayAnimationFromClientObj(netIdentity, "idle", false);
            }
            else if (CF2Input.GetButtonDown("Jump"))
            {
                if (isLocalPlayer)
                {
                    playerAnimations.StopAnimations();
                }
                PlayAnimationFromClientObj(netIdentity, "jump", false);
            }
            else if (CF2Input.GetButton("Change Speeds"))
            {
                if (isLocalPlayer)
                {
                    playerAnimations.StopAnimations();
                }

                if (animatorMonitor.AbilityIndex == swimAbilityIndex)
                    PlayAnimationFromClientObj(netIdentity, "swim", false);
                else
                    PlayAnimationFromClientObj(netIdentity, "run", false);
            }
            else if (CF2Input.GetButtonDown("Horizontal") || CF2Input.GetButtonDown("Vertical"))
            {
                if (isLocalPlayer)
                {
                    playerAnimations.StopAnimations();
                }

                if (animatorMonitor.AbilityIndex == swimAbilityIndex)
                    PlayAnimationFromClientObj(netIdentity, "swim", false);
                else
                    PlayAnimationFromClientObj(netIdentity, "walk", false);
            }
        }
    }

    /// <summary>
    /// Movement and name-facing run for all copies. The input below is polled only on the owner
    /// with an active rig.
    /// </summary>
    private void Update()
    {
        HandlePlayerMovement();
        HandlePlayerNameDisplay();

        if (CF2Input.activeRig != null && isLocalPlayer)
        {
            if (CF2Input.GetButtonDown("Interact"))
                SceneScript.Instance.HandleControlsEvent("InteractBtnPressed");

            // On pressing Fire2, setDOF gets 1.8 unless a CharacterHeroMelee is present with melee
            // enabled. On release it gets 10 whatever the melee state.
            if (CF2Input.GetButtonDown("Fire2"))
            {
                CharacterHeroMelee melee = GetComponent<CharacterHeroMelee>();
                if (melee == null)
                {
                    SceneScript.Instance.setDOF(1.8f, true);
                }
                else if (!melee.isMeleeEnabled)
                {
                    SceneScript.Instance.setDOF(1.8f, true);
                }
            }
            if (CF2Input.GetButtonUp("Fire2"))
            {
                SceneScript.Instance.setDOF(10f, true);
            }
            // Emotes start only while neither movement axis button is held. They pass
            // isIncludeSelf true, so the owner also plays them when the RPC comes back.
            if (!CF2Input.GetButton("Horizontal") && !CF2Input.GetButton("Vertical"))
            {
                if (CF2Input.GetButtonDown("Emote_Wave"))
                {
                    PlayAnim("emote_wave", true);
                }
                if (CF2Input.GetButtonDown("Emote_Clap"))
                {
                    PlayAnim("emote_clap", true);
                }
                if (CF2Input.GetButtonDown("Emote_Dance"))
                {
                    PlayAnim("dance", true);
                }
            }
        }
    }
    /// <summary>
    /// With isIncludeSelf true the calling client also plays the clip; with false only other
    /// clients do.
    /// </summary>
    public void PlayAnim(string in_anim, bool isIncludeSelf)
    {
        PlayAnimationFromClientObj(netIdentity, in_anim, isIncludeSelf);
    }
    /// <summary>
    /// The index selects an entry of the server's playerNFTPrefabs, and the server replaces this
    /// connection's player object with it.
    /// </summary>
    public void ChangeAvatar(int index)
    {
        UpdatePlayerAvatar(netIdentity, index);
    }
    public bool isChibi()
    {
        return chibiFeatures != null;
    }
    /// <summary>
    /// Copies the appearance into chibiFeatures and calls SetIndexMaterials so the new indices
    /// show; non-chibi players get only the name and id. It returns the same instance, and a null
    /// player is returned unchanged.
    /// </summary>
    Player SetPlayerDetails(Player in_player, CharacterCreationDetails charDetails)
    {
        if (in_player)
        {
            if (in_player.chibiFeatures != null)
            {
                in_player.chibiFeatures.currentClothesMatIndex = charDetails.currentClothesMatIndex;
                in_player.chibiFeatures.currentClothesBottomMatIndex = charDetails.currentClothesBottomMatIndex;
                in_player.chibiFeatures.skinColorIndex = charDetails.skinColorIndex;
                in_player.chibiFeatures.faceIndex = charDetails.faceIndex;
                in_player.chibiFeatures.eyeColorIndex = charDetails.eyeColorIndex;
                in_player.chibiFeatures.eyeTypeIndex = charDetails.eyeTypeIndex;
                in_player.chibiFeatures.hairSetIndex = charDetails.hairSetIndex;
                in_player.chibiFeatures.hairSetColor = charDetails.hairSetColor;
                in_player.chibiFeatures.acc0Index = charDetails.acc0Index;
                in_player.chibiFeatures.acc1Index = charDetails.acc1Index;
                in_player.chibiFeatures.acc2Index = charDetails.acc2Index;
                in_player.chibiFeatures.isShowAcc0 = charDetails.isShowAcc0;
                in_player.chibiFeatures.isShowAcc1 = charDetails.isShowAcc1;
                in_player.chibiFeatures.isShowAcc2 = charDetails.isShowAcc2;
                in_player.chibiFeatures.SetIndexMaterials();
            }

            in_player.displayName = charDetails.displayName;
            in_player.userId = charDetails.userId;
            in_player.playerNameTag.text = in_player.displayName;
        }
        return in_player;
    }

    /// <summary>
    /// Mirror runs Command methods on the server when the owning client calls them. The Player is
    /// always resolved from the identity argument.
    /// </summary>
    [Command]
    void UpdatePlayerAvatar(NetworkIdentity identity, int index)
    {
        NetworkManagerCustom.Instance.ReplacePlayer(identity.connectionToClient, NetworkManagerCustom.Instance.playerNFTPrefabs[index]);
    }
    /// <summary>
    /// The server relays the name unchanged to all clients.
    /// </summary>
    [Command]
    void PlayAnimationFromClientObj(NetworkIdentity identity, string animName, bool isIncludeSelf)
    {
        Rpc_UpdateIdentityAnimation(identity, animName, isIncludeSelf);
    }

    /// <summary>
    /// Runs on every client's copy of the sending player. The identity check keeps it to the object
    /// that was named, and the owner skips it unless isIncludeSelf is true. Unknown names match no
    /// case and do nothing. Idle and dance pick a random entry on each client separately, so
    /// observers can see different clips.
    /// </summary>
    [ClientRpc]
    void Rpc_UpdateIdentityAnimation(NetworkIdentity identity, string animName, bool isIncludeSelf)
    {
        if ((!isLocalPlayer || isIncludeSelf) && identity == netIdentity)
        {
            switch (animName)
            {
                case "walk":
                    playerAnimations.Play(playerAnimations.walk);
                    break;
                case "run":
                    playerAnimations.Play(playerAnimations.run);
                    break;
                case "jump":
                    playerAnimations.Play(playerAnimations.jump);
                    break;
                case "idle":
                    playerAnimations.Play(playerAnimations.IdleAnimations[UnityEngine.Random.Range(0, playerAnimations.IdleAnimations.Count)]);
                    break;
                case "swimIdle":
                    playerAnimations.Play(playerAnimations.swimIdle);
                    break;
                case "swim":
                    playerAnimations.Play(playerAnimations.swim);
                    break;
                case "dance":
                    playerAnimations.Play(playerAnimations.DanceAnimations[UnityEngine.Random.Range(0, playerAnimations.DanceAnimations.Count)]);
                    break;
                case "emote_wave":
                    playerAnimations.Play(playerAnimations.emote_wave);
                    break;
                case "emote_clap":
                    playerAnimations.Play(playerAnimations.emote_clap);
                    break;
            }
        }
    }
    /// <summary>
    /// Server-side relay of the appearance snapshot to every client.
    /// </summary>
    [Command]
    void SendCharDataToServer(NetworkIdentity identity, CharacterCreationDetails charDetails)
    {
        Rpc_UpdateIdentityLooks(identity, charDetails);
    }
    /// <summary>
    /// The player is found from the identity's GameObject, and a missing Player component skips the
    /// update.
    /// </summary>
    [ClientRpc]
    void Rpc_UpdateIdentityLooks(NetworkIdentity identity, CharacterCreationDetails charDetails)
    {
        Player player = identity.gameObject.GetComponent<Player>();

        if (player != null)
            player = SetPlayerDetails(player, charDetails);
    }
    /// <summary>
    /// The command returns at once. The async check goes on in the background, and its result
    /// reaches the client only through RPCs.
    /// </summary>
    [Command]
    public void PlayerTrySpinServerWheel(NetworkIdentity identity)
    {
        IsWheelSpinable(identity.GetComponent<Player>());
    }

    /// <summary>
    /// Loads or creates the record. If the last spin was less than 24 hours ago (for example 23),
    /// the owner gets a message and nothing changes; at 25 hours the spin goes ahead. The new time
    /// is saved before the roll, so the spin counts even if a later step fails. The item is drawn
    /// from 0 to ItemCount minus 1, shown on the winner's client, and its reward is added with
    /// source "DailyBonusWheel", which skips DetectCheat.
    /// </summary>
    async void IsWheelSpinable(Player in_player)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(in_player.userId, in_player.displayName);
        if (DateTime.UtcNow - playerData.lastWheelSpinTime < TimeSpan.FromHours(24))
        {
            Target_ShowClientMessage(in_player.connectionToClient, "You can spin the Daily Bonus Wheel once every 24 hours.");
            return;
        }
        playerData.lastWheelSpinTime = DateTime.UtcNow;
        await playerData.SaveAsync();
        int item = UnityEngine.Random.Range(0, SpinWheelManager.Instance.ItemCount);
        Rpc_SpinWheelVisually(in_player.netIdentity, item);
        ServerAddTicketsToPlayer(in_player, SpinWheelManager.Instance.GetItemRewards(item), "DailyBonusWheel");
    }

    // The player's record, created on first use.
    async Task<Game_PlayerData> ServerGetPlayerData(string userId, string username)
    {
        // Query<T>() is awaited first to get the query; then the first row matching userId is
        // awaited. A null result means no record yet, so a new one is created with the given id
        // and username and saved before it is returned.
        Game_PlayerData playerData = await (await MoralisUnity.Moralis.Query<Game_PlayerData>()).WhereEqualTo("userId", userId).FirstAsync();
        if (playerData == null)
        {
            playerData = MoralisUnity.Moralis.Create<Game_PlayerData>();
            playerData.userId = userId;
            playerData.username = username;
            await playerData.SaveAsync();
        }
        return playerData;
    }

    /// <summary>
    /// Relayed to all clients together with the sender's identity, so SceneScript can tell who
    /// raised the event.
    /// </summary>
    [Command]
    public void SendSceneEvent(NetworkIdentity identity, string eventName)
    {
        Rpc_HandleSceneEvent(identity, eventName);
    }

    [ClientRpc]
    void Rpc_HandleSceneEvent(NetworkIdentity senderIdentity, string eventName)
    {
        SceneScript.Instance.HandleNetworkedSceneEvent(senderIdentity, eventName);
    }

    /// <summary>
    /// Any owning client can send text that every client shows through TopAnnoucementsUI with 5f.
    /// </summary>
    [Command]
    public void Announcement(string message)
    {
        Rpc_ShowAnnoucementMessage(message);
    }

    [ClientRpc]
    void Rpc_ShowAnnoucementMessage(string msg)
    {
        TopAnnoucementsUI.Instance.SetText(msg, 5f);
    }

    /// <summary>
    /// TargetRpc methods run only on the client that owns the target connection.
    /// </summary>
    [TargetRpc]
    void Target_HandleCheaterInScene(NetworkConnection target)
    {
        SceneScript.Instance.HandleCheater();
    }
    [TargetRpc]
    void Target_CheaterDetected(NetworkConnection target)
    {
        GameMessageUI.Instance.SetText("Cheat detected.  You're now under investigation.", 5f);
    }

    [TargetRpc]
    void Target_SetWheelSpinCountdown(NetworkConnection target, string timeText)
    {
        DailyBonusWheel.Instance.SetCountdownTimerFromLastSpun(timeText);
    }

    /// <summary>
    /// DetectCheat runs first, and tickets are granted only when it returns false. Sources it does
    /// not list are never flagged. For example, "CarnivalGameHighStriker" with 5 is granted, while
    /// 6 flags the user and grants nothing.
    /// </summary>
    [Command]
    public void GrantTickets(NetworkIdentity identity, uint ticketNum, string source)
    {
        Player player = identity.GetComponent<Player>();
        if (!DetectCheat(identity, player.userId, source, ticketNum))
            ServerAddTicketsToPlayer(player, ticketNum, source);
    }

    /// <summary>
    /// Reads, adds, saves, then pushes the new total and the source to the owner, whose
    /// SetTicketCount decides when the UI updates.
    /// </summary>
    async void ServerAddTicketsToPlayer(Player in_player, uint ticketNum, string source)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(in_player.userId, in_player.displayName);
        playerData.tickets += ticketNum;
        await playerData.SaveAsync();
        Target_SetClientTickets(in_player.connectionToClient, playerData.tickets, source);
    }

    [Command]
    public void SpendTickets(NetworkIdentity identity, uint ticketNum, string source)
    {
        ServerRemoveTicketsFromPlayer(identity.GetComponent<Player>(), ticketNum, source);
    }

    /// <summary>
    /// The balance is floored at zero. With 30 tickets, spending 10 leaves 20, and spending 30 or
    /// 50 leaves 0.
    /// </summary>
    async void ServerRemoveTicketsFromPlayer(Player in_player, uint ticketNum, string source)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(in_player.userId, in_player.displayName);
        playerData.tickets = playerData.tickets > ticketNum ? playerData.tickets - ticketNum : 0;
        await playerData.SaveAsync();
        Target_SetClientTickets(in_player.connectionToClient, playerData.tickets, source);
    }

    /// <summary>
    /// Passes a null username, so a record created here has no username.
    /// </summary>
    async void ServerSetCheater(string userId)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(userId, null);
        playerData.isCheater = true;
        await playerData.SaveAsync();
    }

    /// <summary>
    /// Per-source caps, where a value equal to the cap passes: "DailyBonusWheel" and
    /// "CarnivalGameMeatHunter" 250, "CarnivalGameHighStriker" 5, "CarnivalGamePetACat" and
    /// "CarnivalGameBalloonPop" 50. On a hit the client gets a message, the record is flagged
    /// without waiting for the save, and the client is told to handle the cheater in the scene.
    /// </summary>
    bool DetectCheat(NetworkIdentity identity, string userID, string source, uint ticketNum)
    {
        bool cheatFound = false;
        switch (source)
        {
            case "DailyBonusWheel":
                if (ticketNum > 250)
                {
                    Target_CheaterDetected(identity.connectionToClient);
                    cheatFound = true;
                }
                break;
            case "CarnivalGameHighStriker":
                if (ticketNum > 5)
                {
                    Target_CheaterDetected(identity.connectionToClient);
                    cheatFound = true;
                }
                break;
            case "CarnivalGamePetACat":
                if (ticketNum > 50)
                {
                    Target_CheaterDetected(identity.connectionToClient);
                    cheatFound = true;
                }
                break;
            case "CarnivalGameBalloonPop":
                if (ticketNum > 50)
                {
                    Target_CheaterDetected(identity.connectionToClient);
                    cheatFound = true;
                }
                break;
            case "CarnivalGameMeatHunter":
                if (ticketNum > 250)
                {
                    Target_CheaterDetected(identity.connectionToClient);
                    cheatFound = true;
                }
                break;
            default:
                break;
        }

        if (cheatFound)
        {
            ServerSetCheater(userID);
            Target_HandleCheaterInScene(identity.connectionToClient);
        }

        return cheatFound;
    }

    /// <summary>
    /// The reply carries an empty source, so SetTicketCount updates the ticket text at once.
    /// </summary>
    [Command]
    public void GetUpdatedPlayerTickets(NetworkIdentity identity)
    {
        ServerGetPlayerTicketsCount(identity.GetComponent<Player>());
    }

    async void ServerGetPlayerTicketsCount(Player in_player)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(in_player.userId, in_player.displayName);
        Target_SetClientTickets(in_player.connectionToClient, playerData.tickets, "");
    }

    /// <summary>
    /// The userId and username come from the arguments, not from the Player on this identity.
    /// </summary>
    [Command]
    public void AddLeaderboardScore(NetworkIdentity identity, string userId, string username, uint score, string game)
    {
        ServerAddScoreToLeaderboard(userId, username, score, game);
    }

    /// <summary>
    /// Adds the score to the named game's board and to "SeasonTotalTickets", one board after the
    /// other. A missing row is created; an existing row has its username replaced with the latest
    /// one and its score increased.
    /// </summary>
    async void ServerAddScoreToLeaderboard(string userId, string username, uint score, string game)
    {
        foreach (string board in new[] { game, "SeasonTotalTickets" })
        {
            Game_Leaderboard row = await ServerGetLeaderboardRow(userId, board);
            if (row == null)
            {
                row = MoralisUnity.Moralis.Create<Game_Leaderboard>();
                row.userId = userId;
                row.game = board;
            }
            row.username = username;
            row.score += score;
            await row.SaveAsync();
        }
    }

    /// <summary>
    /// Returns the first row matching both user and game, or null when there is none.
    /// </summary>
    async Task<Game_Leaderboard> ServerGetLeaderboardRow(string userId, string game)
    {
        return await (await MoralisUnity.Moralis.Query<Game_Leaderboard>()).WhereEqualTo("userId", userId).WhereEqualTo("game", game).FirstAsync();
    }

    [Command]
    public void GetUserLeaderboardScore(NetworkIdentity identity, string game)
    {
        ServerGetUserLeaderboardScore(identity, game);
    }

    /// <summary>
    /// A user with no row for this game is sent 0.
    /// </summary>
    async void ServerGetUserLeaderboardScore(NetworkIdentity identity, string game)
    {
        Game_Leaderboard row = await ServerGetLeaderboardRow(identity.GetComponent<Player>().userId, game);
        Target_SetClientGameLeaderboardScore(identity.connectionToClient, game, row != null ? row.score : 0);
    }


    [Command]
    public void GetGameLeaderboard(NetworkIdentity identity, int in_topX, string game)
    {
        ServerGetGameLeaderboard(identity, in_topX, game);
    }

    /// <summary>
    /// Returns up to in_topX rows for the game, highest score first. They are copied into
    /// Game_Leaderboard_Client objects, and that list is sent to the requesting client.
    /// </summary>
    async void ServerGetGameLeaderboard(NetworkIdentity identity, int in_topX, string game)
    {
        IEnumerable<Game_Leaderboard> rows = await (await MoralisUnity.Moralis.Query<Game_Leaderboard>()).Limit(in_topX).OrderByDescending("score").WhereEqualTo("game", game).FindAsync();
        Target_SetClientGameLeaderboardTopX(identity.connectionToClient, rows.Select(r => new Game_Leaderboard_Client { score = r.score, userId = r.userId, username = r.username, game = r.game }).ToList());
    }

    [Command]
    public void GetTaroAmount(NetworkIdentity identity)
    {
        ServerGetTaroAmount(identity);
    }

    /// <summary>
    /// Loads or creates the caller's record and sends its taro value to the caller's TopMenuUI.
    /// </summary>
    async void ServerGetTaroAmount(NetworkIdentity identity)
    {
        Player player = identity.GetComponent<Player>();
        Game_PlayerData playerData = await ServerGetPlayerData(player.userId, player.displayName);
        Target_GetTaroAmount(identity.connectionToClient, playerData.taro);
    }

    [TargetRpc]
    void Target_GetTaroAmount(NetworkConnection target, uint taroNum)
    {
        TopMenuUI.Instance.UpdateTaroRewardsText(taroNum);
    }

    [Command]
    public void CheckLastWheelSpinTime(NetworkIdentity identity)
    {
        CheckLastWheelSpinTimeAsync(identity);
    }

    /// <summary>
    /// Sends the time left until the next spin as TimeSpan text. A spin 20 hours ago gives about
    /// "04:00:00", and one 30 hours ago gives a negative value such as "-06:00:00".
    /// </summary>
    async void CheckLastWheelSpinTimeAsync(NetworkIdentity identity)
    {
        Player player = identity.GetComponent<Player>();
        Game_PlayerData playerData = await ServerGetPlayerData(player.userId, player.displayName);
        Target_SetWheelSpinCountdown(identity.connectionToClient, (playerData.lastWheelSpinTime.AddHours(24) - DateTime.UtcNow).ToString());
    }

    [Command]
    public void CheckPlayerStatus(NetworkIdentity identity, string userId)
    {
        CheckPlayerCheatStatus(identity, userId);
    }

    /// <summary>
    /// The lookup uses the userId argument. The Player's display name is used only if a new record
    /// has to be created.
    /// </summary>
    async void CheckPlayerCheatStatus(NetworkIdentity identity, string userId)
    {
        Game_PlayerData playerData = await ServerGetPlayerData(userId, identity.GetComponent<Player>().displayName);
        if (playerData.isCheater)
            Target_HandleCheaterInScene(identity.connectionToClient);
    }

    [TargetRpc]
    void Target_SetClientGameLeaderboardTopX(NetworkConnection target, List<Game_Leaderboard_Client> gameLeaderboard)
    {
        LeaderboardUI.Instance.LeaderBoardGameDataRecieved(gameLeaderboard);
    }
    [TargetRpc]
    void Target_SetClientGameLeaderboardScore(NetworkConnection target, string game, uint numTickets)
    {
        LeaderboardUI.Instance.LeaderBoardPlayerGameDataRecieved(game, numTickets);
    }
    /// <summary>
    /// On the receiving client, the connection's identity is checked against SceneScript's local
    /// player before the count is applied.
    /// </summary>
    [TargetRpc]
    void Target_SetClientTickets(NetworkConnection target, uint numTickets, string source)
    {

        Player player = target.identity.gameObject.GetComponent<Player>();
        if (player != null)
            if (player == SceneScript.Instance.localPlayer)
            {
                Debug.Log("SetClientTickets userID:" + player.userId + " name:" + player.displayName + "  " + numTickets.ToString());
                player.SetTicketCount(numTickets, source);
            }
    }

    /// <summary>
    /// Sent to all clients, but only the winner's own client spins. ShowWinAfterDoneSpin is set
    /// before ClientSpin starts the animation.
    /// </summary>
    [ClientRpc]
    void Rpc_SpinWheelVisually(NetworkIdentity winnerIdentity, int item)
    {
        Player player = winnerIdentity.gameObject.GetComponent<Player>();
        if (player != null)
            if (player == SceneScript.Instance.localPlayer)
            {
                SpinWheelManager.Instance.ShowWinAfterDoneSpin = true;
                SpinWheelManager.Instance.ClientSpin(item);
            }
    }

    /// <summary>
    /// Waits the given number of seconds, then asks the server for the balance again. The reply,
    /// with an empty source, updates the text.
    /// </summary>
    public IEnumerator UpdateTicketsTextDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        GetUpdatedPlayerTickets(netIdentity);
    }

    /// <summary>
    /// The count is stored at once. For "DailyBonusWheel" the text is refreshed 15 seconds later
    /// through a new server request; any other source updates the text immediately.
    /// </summary>
    void SetTicketCount(uint numTickets, string source)
    {
        if (isLocalPlayer)
        {
            currentTicketsCount = numTickets;


            if (source == "DailyBonusWheel")
            {
                StartCoroutine(UpdateTicketsTextDelayed(15));
            }
            else
                TopMenuUI.Instance.UpdateBlueTicketsText(numTickets);
        }
    }

    /// <summary>
    /// The message is shown only when the target connection's player is the local player, with 5f
    /// passed to GameMessageUI.
    /// </summary>
    [TargetRpc]
    void Target_ShowClientMessage(NetworkConnection target, string msg)
    {
        Player player = target.identity.gameObject.GetComponent<Player>();
        if (player != null)
            if (player == SceneScript.Instance.localPlayer)
            {
                GameMessageUI.Instance.SetText(msg, 5f);
            }
    }
}
