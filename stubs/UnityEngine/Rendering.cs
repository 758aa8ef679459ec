// Stand-in for Unity rendering: the render pipeline asset base (URP's asset derives from it).
namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject
    {
    }
}
