/*
 * Drives a settings panel for graphics quality, screen mode and resolution, audio and voice
 * volumes, the microphone, player name color, unstucking and leaving the app, and stores each
 * choice in PlayerPrefs. Awake builds a four-step resolution list from a stored maximum, and Start
 * then restores full-screen mode and any saved resolution index from that list. Init must run once
 * the scene's "DissonanceSetup" object and the "BGM"-tagged object exist, because
 * LoadAudioSettings uses voiceChat without a null check. OnEnable attaches the control handlers
 * and OnDisable removes them. Each tab method shows one container and hides the others, and
 * ShowHide(true) refreshes the SFX sources and reapplies the stored quality choice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Audio;
using Dissonance;
using TMPro;
using Mirror;
using System;
using QRCoder;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using PlayFab;
using PlayFab.ClientModels;

public class SettingsUI : UIBase
{
    /// <summary>
    /// The numeric values match the micStatus codes that ToggleMute accepts, where 0 forces unmute
    /// and 1 forces mute.
    /// </summary>
    public enum MicMuteToggle { MOMENTARY_UNMUTE = 0, MOMENTARY_MUTE = 1 }

    private static SettingsUI instance;
    /// <summary>
    /// Falls back to a scene search only while no instance is assigned, and returns null if the
    /// scene has no SettingsUI.
    /// </summary>
    public static SettingsUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(SettingsUI)) as SettingsUI;
            }
            return instance;
        }
        set { instance = value; }
    }
    
    [Space(10)]
    [SerializeField]
    public GameObject qualityContainer;
    
    [SerializeField]
    public GameObject screenOptionsContainer;
    
    [SerializeField]
    public GameObject audioContainer;
    
    [SerializeField]
    public GameObject controlsContainer;
    
    [SerializeField]
    public GameObject miscContainer;
    
    [SerializeField]
    public GameObject qualityTabLineFocus;
    
    [SerializeField]
    public GameObject audioTabLineFocus;
    
    [SerializeField]
    public GameObject controlsTabLineFocus;
    
    [SerializeField]
    public GameObject miscTabLineFocus;
    
    [SerializeField]
    public TextMeshProUGUI qualityTabTxt;
    
    [SerializeField]
    public TextMeshProUGUI audioTabTxt;
    
    [SerializeField]
    public TextMeshProUGUI controlsTabTxt;
    
    [SerializeField]
    public TextMeshProUGUI miscTabTxt;
    
    [SerializeField]
    public Button qualityTabBtn;

    [SerializeField]
    public Button audioTabBtn;

    [SerializeField]
    public Button controlsTabBtn;

    [SerializeField]
    public Button miscTabBtn;
    
    [Space(10)]
    [SerializeField] 
    public Toggle highToggle;
    
    [SerializeField] 
    public Toggle medToggle;
    
    [SerializeField] 
    public Toggle lowToggle;
    
    [SerializeField] 
    public Toggle ultraLowToggle;
    
    [SerializeField] 
    public Toggle fullScreenToggle;
    
    [SerializeField] 
    public Button resLeftBtn;
    
    [SerializeField] 
    public Button resRightBtn;
    
    [SerializeField] 
    public Button resApplyBtn;
    
    [SerializeField] 
    public TextMeshProUGUI selectedResolutionTxt;

    [SerializeField] 
    private Button nameColorWhite;
    
    [SerializeField]
    private Button nameColorBlack;

    [SerializeField] 
    private Button nameColorAqua;
    
    [SerializeField] 
    private Button nameColorOrange;
    
    [SerializeField]
    private Button nameColorGrape;
    
    [Space(10)]
    [SerializeField] 
    public Slider musicVolSlider;
    
    [SerializeField] 
    public Slider SFXVolSlider;
    
    [SerializeField] 
    public Slider voiceChatVolSlider;
    
    [Space(10)]
    [SerializeField] 
    public Toggle toggleMic;
    
    [SerializeField] 
    public Toggle voiceAllToggle;
    
    [SerializeField] 
    public Toggle voiceFriendsToggle;
    
    [SerializeField] 
    public Toggle voiceDisableToggle;
    
    [Space(10)]
    [SerializeField] 
    public Button unstuckBtn;
    
    [SerializeField] 
    public Button logoutBtn;
    
    [SerializeField] 
    public Button quitBtn;
    
    [Space(10)]
    [SerializeField] 
    public TextMeshProUGUI unstuckBtnText;
    
    /// <summary>
    /// Null until Init finds the voice object, so the volume and mute handlers depend on Init
    /// having run.
    /// </summary>
    public DissonanceComms voiceChat { get; set; }

    private AudioSource musicAudioSource { get; set; }
    
    /// <summary>
    /// Empty after Awake and refilled by ShowHide(true); SFXValueChanged sets the volume of every
    /// object in it.
    /// </summary>
    protected List<GameObject> sfxList { get; set; }
    
    /// <summary>
    /// Length of the unstuck cooldown in seconds; the coroutine counts it down by one each second.
    /// </summary>
    protected int unstuckCooldown = 60;
    
    /// <summary>
    /// True while the cooldown runs, and UnstuckPlayerPressed does nothing during that time.
    /// </summary>
    protected bool isCoolDownDisabled { get; set; }

    /// <summary>
    /// Holds four sizes in ascending order (quarter, third, half, full), so the left button moves
    /// to smaller sizes.
    /// </summary>
    private List<Resolution> resolutions { get; set; }
    
    /// <summary>
    /// Kept between 0 and resolutions.Count - 1 by resBtnPressed, and starts at 3, the full size.
    /// </summary>
    protected int resolutionIndex { get; set; }
    
    protected Resolution highestRes;
    
    private void Awake()
    {
        // On first run the current monitor resolution is stored as the maximum, and later runs
        // reuse the stored value.
        if (!PlayerPrefs.HasKey("ResolutionMaxWidth"))
        {
            PlayerPrefs.SetInt("ResolutionMaxWidth", Screen.currentResolution.width);
            PlayerPrefs.SetInt("ResolutionMaxHeight", Screen.currentResolution.height);
        }

        highestRes = new Resolution();
        highestRes.width = PlayerPrefs.GetInt("ResolutionMaxWidth");
        highestRes.height = PlayerPrefs.GetInt("ResolutionMaxHeight");
        
        sfxList = new List<GameObject> ();
        
        resolutions = new List<Resolution>();

        // Integer division truncates: a 1920x1080 maximum gives 960x540, 640x360 and 480x270,
        // while a 1366 width divided by 3 gives 455.
        Resolution res1 = new Resolution();
        res1.width = highestRes.width / 2;
        res1.height = highestRes.height / 2;
        Resolution res2 = new Resolution();
        res2.width = highestRes.width / 3;
        res2.height = highestRes.height / 3;
        Resolution res3 = new Resolution();
        res3.width = highestRes.width / 4;
        res3.height = highestRes.height / 4;
        
        resolutions.Add(res3);
        resolutions.Add(res2);
        resolutions.Add(res1);
        resolutions.Add(highestRes);
        
        resolutionIndex = 3;
        // Shows the full size until Start applies a saved index, if one exists.
        selectedResolutionTxt.SetText(resolutions[resolutionIndex].width + " x " + resolutions[resolutionIndex].height);
    }

    protected override void Start()
    {
        base.Start();
        // Runs after Awake has built the resolution list, because a saved index is looked up in
        // that list.
        LoadFullScreenSettings();
    }

    /// <summary>
    /// First pushes the sliders' current values to voice, music and SFX, then LoadAudioSettings
    /// replaces them with stored values and applies them again, and finally opens the quality tab.
    /// A missing "DissonanceSetup" or "BGM" object makes GetComponent throw here.
    /// </summary>
    public void Init()
    {
        voiceChat = GameObject.Find("DissonanceSetup").GetComponent<DissonanceComms>();
        voiceChat.RemoteVoiceVolume = voiceChatVolSlider.value;
        musicAudioSource = GameObject.FindGameObjectWithTag("BGM").GetComponent<AudioSource>();
        musicAudioSource.volume = musicVolSlider.value;
        AudioManager.SFXVolumn = SFXVolSlider.value;
        LoadAudioSettings();
        
        qualityTabBtnPressed();
    }
    
    private void OnEnable()
    {
        // The lambdas ignore the new control value, so every handler reads the control's state
        // directly.
        unstuckBtn.onClick.AddListener(() => { UnstuckPlayerPressed(); });
        logoutBtn.onClick.AddListener(() => { Logout(); });
        quitBtn.onClick.AddListener(() => { Quit(); });
        
        qualityTabBtn.onClick.AddListener(() => { qualityTabBtnPressed(); });
        audioTabBtn.onClick.AddListener(() => { audioTabBtnPressed(); });
        controlsTabBtn.onClick.AddListener(() => { controlsTabBtnPressed(); });
        miscTabBtn.onClick.AddListener(() => { miscTabBtnPressed(); });
        
        resLeftBtn.onClick.AddListener(() => { resBtnPressed("left"); });
        resRightBtn.onClick.AddListener(() => { resBtnPressed("right"); });
        resApplyBtn.onClick.AddListener(() => { resBtnPressed("apply"); });
        
        musicVolSlider.onValueChanged.AddListener((a) => { MusicValueChanged(); });
        SFXVolSlider.onValueChanged.AddListener((a) => { SFXValueChanged(); });
        voiceChatVolSlider.onValueChanged.AddListener((a) => { VoiceChatValueChanged(); });
        toggleMic.onValueChanged.AddListener((a) => { ToggleMute(); });
        
        // Any change fires the handler, so a toggle switching off also calls QualitySettingToggled
        // with its own name.
        highToggle.onValueChanged.AddListener((a) => { QualitySettingToggled("HighQuality"); });
        medToggle.onValueChanged.AddListener((a) => { QualitySettingToggled("MedQuality"); });
        lowToggle.onValueChanged.AddListener((a) => { QualitySettingToggled("LowQuality"); });
        ultraLowToggle.onValueChanged.AddListener((a) => { QualitySettingToggled("UltraLowQuality"); });
        fullScreenToggle.onValueChanged.AddListener((a) => { FullScreenToggled(); });
        
        nameColorWhite.onClick.AddListener(() => { UpdateNameColor(new Color(255,255,255)); });
        nameColorBlack.onClick.AddListener(() => {UpdateNameColor(new Color(0,0,0)); });
        // Color32 values convert to a 0–1 Color before UpdateNameColor gets them; aqua (0,160,200)
        // becomes about (0, 0.63, 0.78).
        nameColorAqua.onClick.AddListener(() => { UpdateNameColor(new Color32(0,160,200,255)); });
        nameColorOrange.onClick.AddListener(() => { UpdateNameColor(new Color32(255,125,0,255)); });
        nameColorGrape.onClick.AddListener(() => { UpdateNameColor(new Color32(150,0,125,255)); });
    }

    private void OnDisable()
    {
        // Removing the runtime listeners keeps the handlers from stacking up when the panel is
        // enabled again.
        unstuckBtn.onClick.RemoveAllListeners();
        logoutBtn.onClick.RemoveAllListeners();
        quitBtn.onClick.RemoveAllListeners();
        
        qualityTabBtn.onClick.RemoveAllListeners();
        audioTabBtn.onClick.RemoveAllListeners();
        controlsTabBtn.onClick.RemoveAllListeners();
        miscTabBtn.onClick.RemoveAllListeners();
        
        musicVolSlider.onValueChanged.RemoveAllListeners();
        SFXVolSlider.onValueChanged.RemoveAllListeners();
        voiceChatVolSlider.onValueChanged.RemoveAllListeners();
        toggleMic.onValueChanged.RemoveAllListeners();
        
        highToggle.onValueChanged.RemoveAllListeners();
        medToggle.onValueChanged.RemoveAllListeners();
        lowToggle.onValueChanged.RemoveAllListeners();
        ultraLowToggle.onValueChanged.RemoveAllListeners();
        fullScreenToggle.onValueChanged.RemoveAllListeners();
        
        resLeftBtn.onClick.RemoveAllListeners();
        resRightBtn.onClick.RemoveAllListeners();
        resApplyBtn.onClick.RemoveAllListeners();

        nameColorWhite.onClick.RemoveAllListeners();
        nameColorBlack.onClick.RemoveAllListeners();
        nameColorAqua.onClick.RemoveAllListeners();
        nameColorOrange.onClick.RemoveAllListeners();
        nameColorGrape.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The color is saved as a six-digit RGB hex string with no alpha. It is applied right away to
    /// the active Player components under PlayersContainer.
    /// </summary>
    private void UpdateNameColor(Color color)
    {
        PlayerPrefs.SetString("PlayerNameColor",  ColorUtility.ToHtmlStringRGB(color));
        
        foreach (Player player in SceneScript.Instance.PlayersContainer.GetComponentsInChildren<Player>())
        {
            player.playerNameTag.color = color;
        }
    }
    
    /// <summary>
    /// On show, the SFX list is collected again because FindGameObjectsWithTag returns only active
    /// objects that exist at that moment. The stored quality name is then re-sent, which also
    /// writes the same pref again.
    /// </summary>
    public override void ShowHide(bool in_bool)
    {
        base.ShowHide(in_bool);

        if (in_bool)
        {
            sfxList = GameObject.FindGameObjectsWithTag("SFX").ToList();

            if (PlayerPrefs.HasKey("LobbyQualitySettings"))
            {
                QualitySettingToggled(PlayerPrefs.GetString("LobbyQualitySettings"));
            }
        }
    }

    /// <summary>
    /// Selects the controls tab after ShowHide, so that tab is showing whichever tab Init opened.
    /// </summary>
    public void ShowControls()
    {
        ControlsController.Instance.ShowCursorVisibility(true);
        ShowHide(true);
        controlsTabBtnPressed();
    }
    
    /// <summary>
    /// Each tab method shows its own container and focus line, sets its label black and the other
    /// labels grey (190,180,180), and marks every label dirty so TextMeshPro redraws it. None of
    /// them touch screenOptionsContainer.
    /// </summary>
    private void qualityTabBtnPressed()
    {
        qualityContainer.SetActive(true);
        audioContainer.SetActive(false);
        controlsContainer.SetActive(false);
        miscContainer.SetActive(false);

        qualityTabLineFocus.SetActive(true);
        audioTabLineFocus.SetActive(false);
        controlsTabLineFocus.SetActive(false);
        miscTabLineFocus.SetActive(false);
        
        qualityTabTxt.color = new Color(0, 0, 0);
        audioTabTxt.color = new Color32(190, 180, 180, 255);
        controlsTabTxt.color = new Color32(190, 180, 180, 255);
        miscTabTxt.color = new Color32(190, 180, 180, 255);

        qualityTabTxt.SetAllDirty();
        audioTabTxt.SetAllDirty();
        controlsTabTxt.SetAllDirty();
        miscTabTxt.SetAllDirty();
    }
    
    private void audioTabBtnPressed()
    {
        qualityContainer.SetActive(false);
        audioContainer.SetActive(true);
        controlsContainer.SetActive(false);
        miscContainer.SetActive(false);

        qualityTabLineFocus.SetActive(false);
        audioTabLineFocus.SetActive(true);
        controlsTabLineFocus.SetActive(false);
        miscTabLineFocus.SetActive(false);
        
        qualityTabTxt.color = new Color32(190, 180, 180, 255);
        audioTabTxt.color = new Color(0, 0, 0);
        controlsTabTxt.color = new Color32(190, 180, 180, 255);
        miscTabTxt.color = new Color32(190, 180, 180, 255);

        qualityTabTxt.SetAllDirty();
        audioTabTxt.SetAllDirty();
        controlsTabTxt.SetAllDirty();
        miscTabTxt.SetAllDirty();
    }

    private void controlsTabBtnPressed()
    {
        qualityContainer.SetActive(false);
        audioContainer.SetActive(false);
        controlsContainer.SetActive(true);
        miscContainer.SetActive(false);

        qualityTabLineFocus.SetActive(false);
        audioTabLineFocus.SetActive(false);
        controlsTabLineFocus.SetActive(true);
        miscTabLineFocus.SetActive(false);
        
        qualityTabTxt.color = new Color32(190, 180, 180, 255);
        audioTabTxt.color = new Color32(190, 180, 180, 255);
        controlsTabTxt.color = new Color(0, 0, 0);
        miscTabTxt.color = new Color32(190, 180, 180, 255);

        qualityTabTxt.SetAllDirty();
        audioTabTxt.SetAllDirty();
        controlsTabTxt.SetAllDirty();
        miscTabTxt.SetAllDirty();
    }
    
    private void miscTabBtnPressed()
    {
        qualityContainer.SetActive(false);
        audioContainer.SetActive(false);
        controlsContainer.SetActive(false);
        miscContainer.SetActive(true);

        qualityTabLineFocus.SetActive(false);
        audioTabLineFocus.SetActive(false);
        controlsTabLineFocus.SetActive(false);
        miscTabLineFocus.SetActive(true);
        
        qualityTabTxt.color = new Color32(190, 180, 180, 255);
        audioTabTxt.color = new Color32(190, 180, 180, 255);
        controlsTabTxt.color = new Color32(190, 180, 180, 255);
        miscTabTxt.color = new Color(0, 0, 0);

        qualityTabTxt.SetAllDirty();
        audioTabTxt.SetAllDirty();
        controlsTabTxt.SetAllDirty();
        miscTabTxt.SetAllDirty();
    }
    
    /// <summary>
    /// Defaults are 1 for voice, 0.5 for SFX and 0.3 for music. Setting a slider's value raises its
    /// onValueChanged when the value changes, so handlers attached in OnEnable can run here and
    /// write the pref back.
    /// </summary>
    public void LoadAudioSettings()
    {
        if (PlayerPrefs.HasKey("voiceChatVolSlider"))
        {
            voiceChatVolSlider.value = PlayerPrefs.GetFloat("voiceChatVolSlider");
        }
        else
        {
            voiceChatVolSlider.value = voiceChatVolSlider.value = 1f;
        }
        
        if (PlayerPrefs.HasKey("SFXVolSlider"))
        {
            SFXVolSlider.value = PlayerPrefs.GetFloat("SFXVolSlider");
        }
        else
        {
            SFXVolSlider.value = SFXVolSlider.value = 0.5f;
        }
        
        if (PlayerPrefs.HasKey("musicVolSlider"))
        {
            musicVolSlider.value = PlayerPrefs.GetFloat("musicVolSlider");
        }
        else
        {
            musicVolSlider.value = musicVolSlider.value = 0.3f;
        }

        // Any value at or below zero is stored on the slider as exactly 0.
        if (voiceChatVolSlider.value <= 0)
        {
            voiceChatVolSlider.value = 0;
        }
        
        if (SFXVolSlider.value <= 0)
        {
            SFXVolSlider.value = 0;
        }
        
        if (musicVolSlider.value <= 0)
        {
            musicVolSlider.value = 0;
        }

        // These Unity object checks skip voice and music when Init has not yet assigned them.
        if(voiceChat)
        {
            voiceChat.RemoteVoiceVolume = voiceChatVolSlider.value;
        }
        
        if (musicAudioSource)
        {
            musicAudioSource.volume = musicVolSlider.value;
        }

        // sfxList is created in Awake, so this guard only fails if Awake has not run.
        if (sfxList != null)
        {
            SFXValueChanged();
        }

        // A first run defaults to a muted microphone.
        if (!PlayerPrefs.HasKey("IsMicMuted"))
        {
            PlayerPrefs.SetInt("IsMicMuted", 1);
        }
        
        // Requires voiceChat to be assigned, which Init does before calling this method.
        if (PlayerPrefs.GetInt("IsMicMuted") == 1)
        {
            voiceChat.IsMuted = true;
        }
        else
        {
            voiceChat.IsMuted = false;
        }
        
        // The toggle shows on while unmuted. Setting it without notify keeps ToggleMute from
        // firing and flipping the state again.
        toggleMic.SetIsOnWithoutNotify(!voiceChat.IsMuted);
    }

    public void UIToggled()
    {
        // Uses the base panel's container state to flip visibility.
        if (container.activeSelf)
        {
            ShowHide(false);
        }
        else
        {
            ShowHide(true);
        }
    }

    public virtual void QualitySettingToggled(string in_quality)
    {
        // The stored string is one of the four names wired in OnEnable, and ShowHide replays it
        // when the panel opens.
        PlayerPrefs.SetString("LobbyQualitySettings", in_quality);
        SceneScript.Instance.HandleSettingsEvent(in_quality);
    }

    private void FullScreenToggled()
    {
        Screen.fullScreen = fullScreenToggle.isOn;
        Debug.Log("setting full screen: " + fullScreenToggle.isOn);
        // bool.ToString stores "True" or "False", which Boolean.Parse in LoadFullScreenSettings
        // reads back.
        PlayerPrefs.SetString("FullScreenSettings", fullScreenToggle.isOn.ToString());
        HandleFullScreenSetting();
    }

    private void LoadFullScreenSettings()
    {
        Debug.Log("LoadFullScreenSettings: " + Screen.fullScreen);

        if (!PlayerPrefs.HasKey("FullScreenSettings"))
        {
            // A first run defaults to full screen.
            PlayerPrefs.SetString("FullScreenSettings", "True");
        }

        // Boolean.Parse ignores case and throws on any other string held under this key.
        bool fullScreen = Boolean.Parse(PlayerPrefs.GetString("FullScreenSettings"));
        Screen.fullScreen = fullScreen;
        
        // Updating the toggle without notify keeps FullScreenToggled from running and rewriting
        // the pref during load.
        fullScreenToggle.SetIsOnWithoutNotify(fullScreen);

        if (PlayerPrefs.HasKey("ScreenResolutionSettingsIndex"))
        {
            // The index comes from resBtnPressed or ApplyResolution, so it normally lies between 0
            // and 3.
            ApplyResolution(PlayerPrefs.GetInt("ScreenResolutionSettingsIndex"));
        }
    }

    /// <summary>
    /// Left and right only move the preview label, and "apply" changes the screen and saves the
    /// index. Example: at index 0, pressing left gives -1, which is clamped back to 0.
    /// </summary>
    private void resBtnPressed(string btnType)
    {
        if (btnType == "left")
        {
            resolutionIndex--;

            if (resolutionIndex <= 0)
            {
                resolutionIndex = 0;
            }
            
            selectedResolutionTxt.SetText(resolutions[resolutionIndex].width + " x " + resolutions[resolutionIndex].height);
        }

        if (btnType == "right")
        {
            resolutionIndex++;

            if (resolutionIndex >= resolutions.Count)
            {
                resolutionIndex = resolutions.Count - 1;
            }
            
            selectedResolutionTxt.SetText(resolutions[resolutionIndex].width + " x " + resolutions[resolutionIndex].height);
        }

        if (btnType == "apply")
        {
            // Uses the toggle's current state as the full-screen flag, so the resolution keeps the
            // window mode the player chose.
            Screen.SetResolution(resolutions[resolutionIndex].width, resolutions[resolutionIndex].height, fullScreenToggle.isOn);
            PlayerPrefs.SetInt("ScreenResolutionSettingsIndex", resolutionIndex);
        }
    }

    /// <summary>
    /// There is no bounds check, so index must be between 0 and 3. resolutionIndex is left
    /// unchanged, so the next left or right press steps from resolutionIndex rather than from
    /// index.
    /// </summary>
    public void ApplyResolution(int index)
    {
        Screen.SetResolution(resolutions[index].width, resolutions[index].height, fullScreenToggle.isOn);
        PlayerPrefs.SetInt("ScreenResolutionSettingsIndex", index);
        selectedResolutionTxt.SetText(resolutions[index].width + " x " + resolutions[index].height);
    }
    
    private void HandleFullScreenSetting()
    {
        // Maps the flag to exclusive full screen or to windowed mode.
        if (Screen.fullScreen == true)
        {
            Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
        }
        else
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
    }

    public void VoiceChatValueChanged()
    {
        // A value at or below zero sends 0 to voice chat, while the raw slider value is what gets
        // saved.
        if (voiceChatVolSlider.value <= 0)
        {
            voiceChat.RemoteVoiceVolume = 0;
        }
        else
        {
            voiceChat.RemoteVoiceVolume = voiceChatVolSlider.value;
        }
        
        PlayerPrefs.SetFloat("voiceChatVolSlider", voiceChatVolSlider.value);
    }
    
    public void MusicValueChanged()
    {
        if (musicVolSlider.value <= 0)
        {
            musicAudioSource.volume = 0;
        }
        else
        {
            musicAudioSource.volume = musicVolSlider.value;
        }

        // Passes the music level to the disco web view only when it and its prefab exist.
        if (DiscoScreen.Instance != null && DiscoScreen.Instance.webviewPrefab != null)
        {
            DiscoScreen.Instance.SetVolumn(musicVolSlider.value);
        }
        
        PlayerPrefs.SetFloat("musicVolSlider", musicVolSlider.value);
    }

    public void SFXValueChanged()
    {
        // Every collected SFX object needs an AudioSource, or GetComponent returns null and
        // setting volume throws.
        foreach (GameObject sfx in sfxList)
        {
            sfx.GetComponent<AudioSource>().volume = SFXVolSlider.value;
        }
        PlayerPrefs.SetFloat("SFXVolSlider", SFXVolSlider.value);
        
        if (SFXVolSlider.value <= 0)
        {
            // The shared AudioManager level is set to 0 for any value at or below zero.
            AudioManager.SFXVolumn = 0;
        }
        else
        {
            AudioManager.SFXVolumn = SFXVolSlider.value;
        }
    }

    public virtual void UnstuckPlayerPressed()
    {
        // A press during the cooldown is ignored; otherwise the player is moved and the countdown
        // starts.
        if (!isCoolDownDisabled)
        {
            SceneScript.Instance.UnstuckPlayer();
            StopCoroutine(UnstuckPlayerCooldown());
            StartCoroutine(UnstuckPlayerCooldown());
        }
    }
    
    /// <summary>
    /// Example with the default 60: the label reads Unstuck(60) at once and Unstuck(1) after 59
    /// seconds. One second later count reaches 0, the label resets to Unstuck and the loop ends.
    /// </summary>
    public IEnumerator UnstuckPlayerCooldown()
    {
        isCoolDownDisabled = true;
        int count = unstuckCooldown;

        while (isCoolDownDisabled)
        {
            // The label is optional; the countdown still blocks presses when it is missing.
            if (unstuckBtnText != null)
            {
                unstuckBtnText.SetText("Unstuck(" + count + ")");
            }

            yield return new WaitForSeconds(1f);

            count--;

            if (count == 0)
            {
                isCoolDownDisabled = false;

                if (unstuckBtnText != null)
                {
                    unstuckBtnText.SetText("Unstuck");
                }
            }
        }
    }
    
    public void Logout()
    {
        if (MoralisAppManager.Instance != null)
        {
            // Signs out of the app manager when one exists, then DeleteAll clears every stored
            // setting, including audio, resolution, name color and mute.
            MoralisAppManager.Instance.Logout(true);
        }
        PlayerPrefs.DeleteAll();
        AndroidQuit();
        
        Application.Quit();
    }
    
    public void Quit()
    {
        // Writes the prefs to disk before the app closes.
        PlayerPrefs.Save();
        AndroidQuit();
        
        Application.Quit();
    }

    private void Update()
    {
        // On Android the back button arrives as KeyCode.Escape, so it sends the app to the
        // background. On other platforms nothing happens.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AndroidQuit();
        }
    }
    
    private void AndroidQuit()
    {
        // Calls the Java activity's moveTaskToBack(true), which backgrounds the app instead of
        // closing it; on other platforms it does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call<bool>("moveTaskToBack", true);
        }
    }

    /// <summary>
    /// State always flips first, then micStatus 1 forces mute and 0 forces unmute, and any other
    /// value keeps the flip. The toggle's listener passes the default -1, so a click flips the
    /// state. The result is saved to IsMicMuted and shown as a five-second message.
    /// </summary>
    public void ToggleMute(int micStatus = -1)
    {
        voiceChat.IsMuted = !voiceChat.IsMuted;

        if (micStatus == 1)
        {
            voiceChat.IsMuted = true;
        }
        else if (micStatus == 0)
        {
            voiceChat.IsMuted = false;
        }

        // Updating the toggle without notify keeps this method from calling itself again.
        toggleMic.SetIsOnWithoutNotify(!voiceChat.IsMuted);
        
        if (voiceChat.IsMuted)
        {
            PlayerPrefs.SetInt("IsMicMuted", 1);
            GameMessageUI.Instance.SetText("Microphone is now OFF", 5f);
        }
        else
        {
            PlayerPrefs.SetInt("IsMicMuted", 0);
            GameMessageUI.Instance.SetText("Microphone is now ON", 5f);
        }
    }
    
    public void HandleCheater()
    {
        // Hides the unstuck button so the player cannot start an unstuck.
        unstuckBtn.gameObject.SetActive(false);
    }
}
