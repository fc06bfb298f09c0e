// Stand-in for Spine's Unity runtime (namespace Spine.Unity): skeleton components over host-given data; not Spine's code.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public delegate void SkeletonRendererDelegate(SkeletonRenderer skeletonRenderer);

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonData skeletonData;

        [NonSerialized] Skeleton built;

        public event SkeletonRendererDelegate OnRebuild;

        public Skeleton skeleton
        {
            get
            {
                if (built == null)
                    Initialize(false);
                return built;
            }
        }

        public bool valid => built != null;

        public virtual void Awake() => Initialize(false);

        public virtual void Initialize(bool overwrite)
        {
            if (built != null && !overwrite || skeletonData == null)
                return;
            built = new Skeleton(skeletonData);
            OnRebuild?.Invoke(this);
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public float timeScale = 1f;

        [NonSerialized] AnimationState animationState;

        public AnimationState state => animationState ??= new AnimationState(skeletonData);

        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (overwrite && animationState != null)
            {
                animationState.Data = skeletonData;
                animationState.ClearTracks();
            }
        }

        /// <summary>
        /// Only advances the tracks and raises their events; bones are never posed, unlike Spine,
        /// which applies the state to the skeleton on each update.
        /// </summary>
        public virtual void Update() => state.Update(Time.deltaTime * timeScale);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineBone : PropertyAttribute
    {
        public string startsWith, dataField;
        public bool includeNone, fallbackToTextField;

        public SpineBone(string startsWith = "", bool includeNone = true, string dataField = "", bool fallbackToTextField = false)
        {
            this.startsWith = startsWith;
            this.includeNone = includeNone;
            this.dataField = dataField;
            this.fallbackToTextField = fallbackToTextField;
        }
    }
}
