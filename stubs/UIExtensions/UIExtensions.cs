// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions). src/ imports the namespace (Player.cs) but calls
// nothing from it; this one empty type only gives the namespace a member so the using resolves. Not the vendor's code.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic { }
}
