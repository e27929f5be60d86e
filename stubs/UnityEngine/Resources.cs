// Stand-in for UnityEngine.Resources: nothing is loaded from disk, so UnloadUnusedAssets has
// nothing to free and completes at once.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }
    }
}
