using UnityEngine;
using static SceneKit;

public static partial class Scenes
{
    static void Carnival()
    {
        GameScene<Carnival>("Carnival");
        Add<SpinWheelManager>("SpinWheelManager");
        Add<DailyBonusWheel>("DailyBonusWheel");
    }
}
