using System;
using System.Linq;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    // The carnival: the hub with its portal, trigger zones and daily bonus wheel, and five booths in a row, each
    // with its host, area trigger, camera spot and panel (instructions with Play, the round's panel, Cancel).
    static void Carnival()
    {
        var carnival = GameScene<Carnival>("Carnival", c =>
        {
            c.Set("networkManagerCustom", Object.FindObjectOfType<NetworkManagerCustom>());
            var reaper = Child(c.transform, "GrimReaperJailer");
            reaper.AddComponent<Animator>();
            reaper.SetActive(false);
            c.Set("GrimReaperJailer", reaper);
        });
        // Every player here carries the melee hero's parts for Meat Hunter: its weapon (tagged "Weapon", a trigger) and the
        // melee controller, whose attack clips switch weapon damage on and off.
        var manager = NetworkManagerCustom.Instance;
        foreach (var player in manager.Get<System.Collections.Generic.List<GameObject>>("playerPrefabs").Concat(manager.playerNFTPrefabs))
        {
            var original = new RuntimeAnimatorController { name = "PlayerController" };
            player.GetComponent<Animator>().runtimeAnimatorController = original;
            var melee = player.AddComponent<CharacterHeroMelee>();
            melee.Set("originalAnimController", original);
            melee.Set("meleeWeaponAnimController", new RuntimeAnimatorController
            {
                name = "MeleeController",
                animationClips = new[] { "Attack01", "Attack02", "SpecialAtk" }.Select(name =>
                {
                    var clip = new AnimationClip { name = name, length = 0.7f };
                    clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "ZAnimEventEnableWeaponDamage" });
                    clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "ZAnimEventDisableWeaponDamage" });
                    return clip;
                }).ToArray()
            });
            var weapon = Child(player.transform, "Weapon");
            weapon.tag = "Weapon";
            weapon.AddComponent<BoxCollider>().isTrigger = true;
            melee.Set("meleeWeaponWeapon", weapon);
            EngineHost.FillReferences(melee);
        }
        Add<SpinWheelManager>("SpinWheelManager");
        Add<DailyBonusWheel>("DailyBonusWheel");
        var canvas = GameObject.FindGameObjectWithTag("UICanvas").transform;
        Add<PortalsController>("PortalsController");
        var ticketUI = Add<CarnivalTicketAmountUI>("CarnivalTicketAmountUI", canvas);
        Add<CarnivalWinResults>("CarnivalWinResults", canvas);

        void Zone(string name, string enter, string exit, Vector3 at) => Add<SceneColliderHandler>(name, null, h =>
        {
            h.transform.position = at;
            h.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            h.eventName = enter;
            h.eventTriggerExitName = exit;
            h.collideWithTag = "CharacterTriggerCollider";
        });
        Zone("LobbyPortalTrigger", "Lobby_PortalEnter", "Lobby_PortalExit", new Vector3(0f, 0f, -10f));
        Zone("InvalidZone", "EnteredInvalidZone", "", new Vector3(20f, 0f, -10f));
        Zone("DailyBonusWheelArea", "DailyBonusInteractionEnabled", "DailyBonusInteractionDisabled", new Vector3(-10f, 0f, -10f));

        RuntimeAnimatorController Clips(params (string name, float length, string evt)[] clips) => new RuntimeAnimatorController
        {
            animationClips = clips.Select(c =>
            {
                var clip = new AnimationClip { name = c.name, length = c.length };
                if (c.evt != null) clip.AddEvent(new AnimationEvent { time = c.length, functionName = c.evt });
                return clip;
            }).ToArray()
        };

        T Booth<T>(string name, float x, int cost, Action<T, Transform, Transform> wire) where T : CarnivalGame
        {
            var root = new GameObject(name).transform;
            root.position = new Vector3(x, 0f, 30f);
            var ui = Child(canvas, name + "UI");
            var instructions = Child(ui.transform, "Instructions");
            var round = Child(ui.transform, "Game");
            var booth = Add<T>(name + "Game", root, g =>
            {
                g.Set("mainContainerUI", ui);
                g.Set("instructionsContainerUI", instructions);
                g.Set("gameContainerUI", round);
                g.Set("cameraEndPosition", Child(root, "CameraEnd", new Vector3(0f, 1.5f, -4f)).transform);
                g.Set("costToPlay", cost);
                g.Set("carnivalTicketAmountUI", ticketUI);
                g.Set("gameCamera", Add<Camera>("GameCamera", root));
                g.Set("chatBubble", Add<ChatBubble>("ChatBubble", root, b => EngineHost.FillReferences(b, 2, 3)));
                var host = Child(root, "Host", new Vector3(0f, 0f, 2f));
                host.AddComponent<NPCLookAtTarget>();
                g.Set("hostAnim", host.AddComponent<Animator>());
                wire(g, root, round.transform);
            });
            Add<Button>("PlayButton", instructions.transform).onClick.AddListener(booth.PlayBtnPressed);
            Add<Button>("CancelButton", ui.transform).onClick.AddListener(booth.CancelBtnPressed);
            Add<CarnivalColliderHandler>("BoothArea", root, h =>
            {
                h.transform.localPosition = new Vector3(0f, 0f, -8f);
                h.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                h.Set("carnivalGame", booth);
                h.collideWithTag = "CharacterTriggerCollider";
            });
            carnival.carnivalGames.Add(booth);
            return booth;
        }

        Booth<BalloonPop>("BalloonPop", -40f, 2, (g, root, round) =>
        {
            var balloons = Child(root, "Balloons");
            for (int i = 0; i < 8; i++)
                Add<CarnivalBalloonColliderHandler>("Balloon" + i, balloons.transform, b =>
                {
                    b.Set("carnivalGame", g);
                    b.Set("boxCollider", b.gameObject.AddComponent<BoxCollider>());
                    var model = Child(b.transform, "Model");
                    b.Set("balloonMat", model.AddComponent<MeshRenderer>());
                    b.Set("rotationItem", model.AddComponent<RotateItem>());
                });
            g.Set("balloonsContainer", balloons);
            var bowItem = ScriptableObject.CreateInstance<ItemType>();
            var bow = Add<ItemPickup>("ThirdPersonControllerBowPickup", root, p =>
            {
                p.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                p.SetItemDefinitionAmounts(new ItemDefinitionAmount(bowItem, 1), new ItemDefinitionAmount(ScriptableObject.CreateInstance<ItemType>(), 1));
            });
            bow.gameObject.SetActive(false);
            g.Set("bow", bow);
            g.Set("bowItem", bowItem);
            foreach (var (bound, at) in new[] { ("xMin", new Vector3(-6f, 0f, 0f)), ("xMax", new Vector3(6f, 0f, 0f)), ("yMin", new Vector3(0f, 2f, 0f)),
                ("yMax", new Vector3(0f, 6f, 0f)), ("zMin", new Vector3(0f, 0f, 8f)), ("zMax", new Vector3(0f, 0f, 16f)) })
                g.Set(bound, Child(root, bound, at).transform);
            g.Set("playerStartSpawnLocs", new System.Collections.Generic.List<Transform> { Child(root, "ArcheryStart", new Vector3(0f, 0f, 4f)).transform });
        });

        void Striker<T>(T g, Transform root, Transform round) where T : CarnivalGame
        {
            var hammerObj = Child(root, "Hammer", new Vector3(1f, 0f, 0f));
            var anim = hammerObj.AddComponent<Animator>();
            anim.runtimeAnimatorController = Clips(("hammerStart", 0.2f, null), ("highStrikeHammer", 0.6f, "HammerAnimationEnd"));
            var hammer = hammerObj.AddComponent<HighStrikeHammer>();
            hammer.hammerAnim = anim;
            hammer.carnivalGame = g;
            hammer.hitVFX = Child(hammerObj.transform, "HitVFX");
            g.Set("highStrikeHammer", hammer);
            g.Set("strengthIndicator", Child(root, "StrengthIndicator"));
            g.Set("winLoseText", Add<TextMeshPro>("WinLoseText", root));
            g.Set("hitBtn", Add<Button>("HitButton", round));
            foreach (var (mark, y) in new[] { ("upperLimitY", 4f), ("lowerLimitY", 0f), ("minWinLimitY", 3.5f), ("halfwayPoint", 2f),
                ("bellTopWinLocation", 4.5f), ("bellBottomStartLocation", 0.5f), ("bellHalfwayLocation", 2.5f) })
                g.Set(mark, Child(root, mark, new Vector3(0f, y, 0f)).transform);
            g.Set("movingBell", Child(root, "MovingBell", new Vector3(0f, 0.5f, 0f)));
        }
        var striker = Booth<HighStriker>("HighStriker", -20f, 2, Striker);
        striker.Get<Button>("hitBtn").onClick.AddListener(striker.HitPressed);
        var jailer = Booth<CarnivalJailer>("CarnivalJailer", 0f, 2, Striker);
        jailer.Get<Button>("hitBtn").onClick.AddListener(jailer.HitPressed);

        Booth<TapACat>("TapACat", 40f, 2, (g, root, round) =>
        {
            g.Set("catBoxes", Enumerable.Range(0, 4).Select(i =>
            {
                var box = Child(root, "CatBox", new Vector3(-2.25f + 1.5f * i, 1.5f, 0f));
                box.AddComponent<BoxCollider>();
                box.AddComponent<Animator>().runtimeAnimatorController =
                    Clips(("idle", 1f, null), ("stop", 1f, null), ("open", 0.3f, "AnimEventOpened"), ("close", 0.3f, "AnimEventClosed"));
                var cat = box.AddComponent<CatBox>();
                cat.Set("hitVFX", Child(box.transform, "HitVFX"));
                return cat;
            }).ToList());
            EngineHost.FillReferences(g, 1, 3);
        });

        Booth<MeatHunter>("MeatHunter", 20f, 2, (g, root, round) =>
        {
            var meat = EngineHost.NewPrefab("Meat");
            meat.AddComponent<SphereCollider>().isTrigger = true;
            meat.AddComponent<Rigidbody>();
            EngineHost.FillReferences(meat.AddComponent<MeatHunterItemCollectable>());
            var animal = EngineHost.NewPrefab("Deer");
            animal.AddComponent<SphereCollider>().isTrigger = true;
            Child(animal.transform, "Model").AddComponent<Animator>();
            var deer = animal.AddComponent<CarnivalCharacterEnemySunriyunAnimal>();
            deer.Set("meatPrefab", meat.GetComponent<MeatHunterItemCollectable>());
            deer.Set("hitVFX", Child(animal.transform, "HitVFX"));
            g.Set("animalSpawnCount", 2);
            g.Set("animalPrefabs", new System.Collections.Generic.List<GameObject> { animal });
            g.Set("animalContainer", Child(root, "Animals"));
        });
    }
}
