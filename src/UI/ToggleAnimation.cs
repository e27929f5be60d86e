using UnityEngine;

namespace UI
{
    /// <summary>
    /// A UI element that Toggle opens and closes: its clip plays forwards to open and backwards to
    /// close. visible tells whether it is open.
    /// </summary>
    public class ToggleAnimation : MonoBehaviour
    {
        public Animation animation;
        public bool visible;

        public void Toggle()
        {
            visible = !visible;
            AnimationState state = animation[animation.clip.name];
            state.speed = visible ? 1 : -1;
            state.time = visible ? 0 : state.length;
            animation.Play();
        }
    }
}
