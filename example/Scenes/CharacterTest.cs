using System.Collections.Generic;
using Animancer;
using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    // The character test: players join as the melee hero (tiers, weapon, melee controller), and two pets wait
    // to be adopted by walking into their triggers.
    static void CharacterTest()
    {
        GameScene<CharacterTestScript>("CharacterTest");
        var manager = NetworkManagerCustom.Instance;
        manager.Set("playerPrefabs", new List<GameObject> { MeleeHero(manager.playerNFTPrefabs[0]) });
        PetAt("Pet0", new Vector3(-6f, 0f, -4f));
        PetAt("Pet1", new Vector3(8f, 0f, -4f));
    }

    static GameObject MeleeHero(GameObject hero)
    {
        hero.tag = "Player";
        var original = new RuntimeAnimatorController { name = "ChibiController" };
        hero.GetComponent<Animator>().runtimeAnimatorController = original;
        var melee = hero.AddComponent<CharacterHeroMelee>();
        melee.Set("originalAnimController", original);
        melee.Set("meleeWeaponAnimController", new RuntimeAnimatorController { name = "MeleeController" });
        EngineHost.FillReferences(melee, 1, 4);
        var body = Child(hero.transform, "CharacterTriggerCollider");
        body.tag = "CharacterTriggerCollider";
        body.AddComponent<SphereCollider>().isTrigger = true;
        return hero;
    }

    static Pet PetAt(string name, Vector3 position)
    {
        return Add<Pet>(name, null, p =>
        {
            p.transform.position = position;
            p.maxSpeed = 4f;
            p.gameObject.AddComponent<AnimancerComponent>();
            var clips = p.GetComponent<PetAnimations>();
            clips.animIdle = new ClipTransition { Clip = new AnimationClip { name = "Idle" } };
            clips.animMove = new ClipTransition { Clip = new AnimationClip { name = "Move" } };
            p.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            var trigger = p.gameObject.AddComponent<SceneColliderHandler>();
            trigger.eventName = "PetAdopted";
            trigger.collideWithPlayer = true;
            trigger.sendSelfGameObject = true;
            trigger.ignoreOBJNames = new List<string>();
        });
    }
}
