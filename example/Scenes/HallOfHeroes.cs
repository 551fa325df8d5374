using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void HallOfHeroes()
    {
        GameScene<HallOfHeroes>("HallOfHeroes", h => h.Set("networkManagerCustom", Object.FindObjectOfType<NetworkManagerCustom>()));
        LobbyPortal();
        // Hero displays: a trigger each, showing its hero while a character stands inside.
        for (int i = 0; i < 2; i++)
            Add<HallOfHeroesColliderHandler>("HeroTrigger" + i, null, h =>
            {
                h.gameObject.AddComponent<BoxCollider>();
                h.transform.position = new Vector3(i * 6f - 3f, 0f, 8f);
                h.heroAnim = Child(h.transform, "Hero" + i, Vector3.up).AddComponent<Animator>();
            });
    }
}
