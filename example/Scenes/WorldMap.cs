using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void WorldMap()
    {
        GameScene<WorldMap>("WorldMap");
    }
}
