// Stand-in for the Spine runtime (Spine, Spine.Unity), which plays skeletal animations: no skeleton is
// drawn here; a SkeletonAnimation keeps the animation set on each track, its time scale and its
// skeleton's facing (ScaleX).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public Animation(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTracks()
        {
            tracks.Clear();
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

        // Empties every track; the skeleton keeps its facing.
        public override void ClearState()
        {
            base.ClearState();
            if (state != null)
                state.ClearTracks();
        }
    }
}
