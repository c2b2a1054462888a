// Stand-in for the Spine runtime (Spine, Spine.Unity), which plays skeletal animations: no skeleton is
// drawn or animated here; a SkeletonAnimation keeps its time scale and its skeleton's facing (ScaleX).
using UnityEngine;

namespace Spine
{
    // The animation set would play on its track; nothing is drawn here, so nothing is kept.
    public class AnimationState
    {
        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
        }
    }

    public class Skeleton
    {
        public float ScaleX { get; set; } = 1;
    }
}

namespace Spine.Unity
{
    // Made ready in Awake, as the runtime's is: each copy gets its own skeleton and state.
    public class SkeletonRenderer : MonoBehaviour
    {
        public Spine.Skeleton skeleton { get; protected set; }

        public virtual void Awake()
        {
            Initialize();
        }

        public virtual void Initialize()
        {
            skeleton = new Spine.Skeleton();
        }

        // The runtime resets the bones' pose here; no pose is kept here.
        public virtual void ClearState()
        {
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1;

        public Spine.AnimationState state { get; private set; }

        public override void Initialize()
        {
            base.Initialize();
            state = new Spine.AnimationState();
        }
    }
}
