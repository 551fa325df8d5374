using System.Linq;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vuplex.WebView;
using static SceneKit;

public static partial class Scenes
{
    static void Disco()
    {
        // The video screen first: its web view is up before the jukebox applies the saved music volume to it.
        var screen = Add<DiscoScreen>("DiscoScreen", null, s => s.webviewPrefab = Add<CanvasWebViewPrefab>("WebView", s.transform));
        GameScene<Disco>("Disco", d =>
        {
            d.Set("networkManagerCustom", Object.FindObjectOfType<NetworkManagerCustom>());
            var canvas = GameObject.FindGameObjectWithTag("UICanvas").transform;
            var area = new GameObject("SpawnArea").transform;
            d.SpawnAreaMinMaxXYZ = new[] { new Vector3(-4, 0, 0), new Vector3(4, 0, 0), Vector3.up, Vector3.up, new Vector3(0, 0, -4), new Vector3(0, 0, 4) }
                .Select((p, i) => Child(area, "SpawnArea" + i, p).transform).ToArray();
            var jukebox = Add<JukeBoxUI>("JukeBoxUI", canvas, j =>
            {
                j.playlist = Sounds("JukeboxSongs", j.transform, Clip("Taro Groove", 30f), Clip("Kong Beat", 40f), Clip("Moon Walk", 50f));
                j.songButtonTemplate = EngineHost.NewPrefab("SongButton");
                var btn = j.songButtonTemplate.AddComponent<JukeBoxSongBtn>();
                btn.songTxt = Child(btn.transform, "SongText").AddComponent<TextMeshProUGUI>();
                j.songButtonTemplate.AddComponent<Button>().onClick.AddListener(btn.ButtonPressed);
            });
            d.Set("jukeBoxUI", jukebox);
            // The jukebox panel hides itself once its song buttons are built; this button opens it.
            Add<Button>("JukeBoxButton", canvas).onClick.AddListener(() => jukebox.gameObject.SetActive(true));
        });
        Add<DiscoVideoPlaylistManager>("DiscoVideoPlaylistManager", null, m =>
        {
            m.gameObject.AddComponent<NetworkIdentity>();
            m.discoScreen = screen;
        });
        DJKong(GameObject.FindGameObjectWithTag("UICanvas").transform);
        LobbyPortal();
    }

    // The way back: the Lobby portal's trigger and the controller that sends the player through it.
    static void LobbyPortal()
    {
        var portal = Trigger("LobbyPortalTrigger", null, "Lobby_PortalEnter", "Lobby_PortalExit", new Vector3(0f, 0f, -10f));
        Add<PortalsController>("PortalsController", null, p => p.LobbyPortal = portal.gameObject);
    }

    // DJ Kong with its proximity trigger, speech bubble and dialog (rows built from the two row prefabs).
    static void DJKong(Transform canvas)
    {
        var dialog = Child(canvas, "DJDialogUI");
        var dj = Add<NPCDiscoDJ>("DJKong", null, n =>
        {
            n.Set("interactionContainerUI", dialog);
            n.Set("chatBubble", Add<ChatBubble>("ChatBubble", n.transform, b => EngineHost.FillReferences(b, 2, 3)));
            n.Set("DJAddPlaylistItemPrefab", Row<DJPlaylistUIItem>("DJAddPlaylistItem"));
            n.Set("genericPlaylistItemPrefab", Row<GenericUIItem>("PlaylistItem"));
        });
        Add<NPCColliderHandler>("DJTrigger", dj.transform, h =>
        {
            h.gameObject.AddComponent<SphereCollider>();
            h.npcBase = dj;
            h.collideWithPlayer = true;
        });
        Add<DiscoNPCDialogsUI>("DiscoNPCDialogsUI", canvas, u => u.Set("DJDialogUI", dialog));
    }

    static GameObject Row<T>(string name) where T : GenericUIItem
    {
        var row = EngineHost.NewPrefab(name);
        EngineHost.FillReferences(row.AddComponent<T>(), 2);
        return row;
    }
}
