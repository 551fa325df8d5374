using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void Disco()
    {
        GameScene<Disco>("Disco");
    }
}
