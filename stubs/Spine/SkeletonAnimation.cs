// Replacement for Spine.Unity.SkeletonAnimation, written from its callers: the component that
// plays a skeleton's animations. Awake makes its skeleton and AnimationState (and starts the
// animation named before then); each Update moves the state on by Time.deltaTime. No skeleton
// data ships with the scripts: see Skeleton.cs for the default duration.
using Spine;

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public Spine.AnimationState state;
        public Skeleton skeleton;
        public bool loop;
        [UnityEngine.SerializeField] private string _animationName;

        void Awake()
        {
            if (state != null)
                return;
            skeleton = new Skeleton();
            state = new Spine.AnimationState(skeleton.Data);
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        /// <summary>
        /// The animation on track 0. Setting a name plays it there with the current loop flag
        /// (unless it already plays with that flag); null or "" clears the track.
        /// </summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = state == null ? null : state.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                if (state == null)
                {
                    _animationName = value;
                    return;
                }
                if (_animationName == value)
                {
                    TrackEntry entry = state.GetCurrent(0);
                    if (entry != null && entry.loop == loop)
                        return;
                }
                _animationName = value;
                if (string.IsNullOrEmpty(value))
                    state.ClearTrack(0);
                else
                    state.SetAnimation(0, value, loop);
            }
        }

        public void Update()
        {
            Update(UnityEngine.Time.deltaTime);
        }

        public void Update(float deltaTime)
        {
            if (state != null)
                state.Update(deltaTime);
        }
    }
}
