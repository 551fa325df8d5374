using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void HallOfHeroes()
    {
        GameScene<HallOfHeroes>("HallOfHeroes");
    }
}
