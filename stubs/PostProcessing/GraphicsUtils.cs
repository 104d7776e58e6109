// Stand-in for the post-processing stack's GraphicsUtils: only Destroy, which MaterialFactory
// calls to get rid of the materials it made.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.DestroyImmediate(obj);
        }
    }
}
