using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void HackAndSlash()
    {
        GameScene<HackAndSlash>("HackAndSlash");
    }
}
