using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void CharacterTest()
    {
        GameScene<CharacterTestScript>("CharacterTest");
    }
}
