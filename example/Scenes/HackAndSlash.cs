using System.Linq;
using Suriyun.MCS;
using UnityEngine;
using UnityEngine.AI;
using static SceneKit;

public static partial class Scenes
{
    // The mobile-controls demo: the warrior hero with its joystick, dash and skill buttons on the canvas; the
    // scene's attack sounds sit on the scene object, where HackAndSlash looks for them.
    static void HackAndSlash()
    {
        GameScene<HackAndSlash>("HackAndSlash", s =>
        {
            var sounds = s.gameObject.AddComponent<PlayAtkSound>();
            foreach (var group in typeof(PlayAtkSound).GetFields()) group.SetValue(sounds, group.GetValue(s.playAtkSound));
            s.Set("warriorKcObj", Warrior(GameObject.Find("UICanvas").transform).gameObject);
        });
    }

    static CharacterMelee Warrior(Transform ui)
    {
        var skillButtons = Enumerable.Range(0, 3).Select(i => Add<UniversalButton>("SkillButton" + i, ui, b => b.buttonIndex = i)).ToArray();
        return Add<CharacterMelee>("WarriorKc", null, h =>
        {
            h.gameObject.AddComponent<Animator>().runtimeAnimatorController = WarriorController();
            h.gameObject.AddComponent<NavMeshAgent>();
            h.HP = 100; h.Speed = 3.5f; h.moveSpeed = 5f; h.dashTime = 0.4f; h.dashSpeed = 15f;
            h.inputMove = Add<UniversalButton>("Joystick", ui);
            h.dashButton = Add<UniversalButton>("DashButton", ui);
            h.dashButton.onPointerDown.AddListener(_ => h.Dash());
            h.skillCanceller = Add<SkillCanceller>("SkillCanceller", ui);
            h.skillButtons = skillButtons;
            h.skillSettings = Enumerable.Range(0, 3).Select(Skill).ToArray();
            h.dirMarker = new GameObject("DirMarker").transform;
            h.msg = Add<MessageBox>("MessageBox", ui);
            h.Set("weaponCollider", Child(h.transform, "Sword").AddComponent<BoxCollider>());
        });
    }

    // The warrior's states, named as its animator flags: the attacks send the hit mid-swing and their end, the
    // damage pose its end; the dash is timed by the code.
    static RuntimeAnimatorController WarriorController()
    {
        AnimationClip Anim(string name, float length, params (float time, string function)[] events)
        {
            var clip = new AnimationClip { name = name, length = length };
            foreach (var e in events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function });
            return clip;
        }
        return new RuntimeAnimatorController
        {
            animationClips = new[]
            {
                Anim("Attack01", 0.6f, (0.3f, "AnimEvent_WeaponHitDetection"), (0.6f, "AnimEvent_AttackCompleted")),
                Anim("Attack02", 0.8f, (0.4f, "AnimEvent_WeaponHitDetection"), (0.8f, "AnimEvent_AttackCompleted")),
                Anim("Dash", 0.4f), Anim("Damage", 0.5f, (0.5f, "AnimEvent_DamageCompleted")),
            }
        };
    }

    static CharacterHero.SkillSetting Skill(int i)
    {
        var box = EngineHost.NewPrefab("SkillBox" + i);
        box.AddComponent<SkillRotatingBox>();
        var marker = new GameObject("SkillMarker" + i);
        marker.AddComponent<MeshRenderer>();
        return new CharacterHero.SkillSetting
        {
            skillPrefab = box, skillMarker = marker, range = 6f, cooldown = 3f + i, startingSize = 2f, sizeDecaySpeed = 1f,
            rotationSpeed = 90f, markerActivateSkillTrue = new Material { name = "CanCast" }, markerActivateSkillFalse = new Material { name = "CannotCast" },
        };
    }
}
