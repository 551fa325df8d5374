// Stand-in for Pinwheel Polaris (Pinwheel.Griffin.PositionTool): src/NPCDialogsUI.cs only imports the namespace and uses
// nothing from it; a namespace is only visible from another assembly through a type, so one empty marker type keeps it. Not the vendor's code.
namespace Pinwheel.Griffin.PositionTool
{
    public static class PositionToolNamespace { }
}
