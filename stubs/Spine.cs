// Stand-in for the Spine runtime: a skeleton that only keeps the name of its skin; nothing animates.
namespace Spine
{
    public class Skeleton
    {
        public string skinName;
        public void SetSkin(string name) { skinName = name; }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimator : UnityEngine.MonoBehaviour
    {
        Skeleton skeleton;
        public Skeleton Skeleton => skeleton ??= new Skeleton();
    }
}
