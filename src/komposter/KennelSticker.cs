using System.Collections;
using UnityEngine;

namespace komposter
{
    /// <summary>
    /// A sticker button at the kennel. Show plays its clip forwards; Hide plays it backwards and
    /// then deactivates the sticker. arrow is the sticker's tutorial arrow.
    /// </summary>
    public class KennelSticker : MonoBehaviour
    {
        public Animation animation;
        public GameObject arrow;

        public void Show()
        {
            StopAllCoroutines();
            gameObject.SetActive(true);
            AnimationState state = animation[animation.clip.name];
            state.speed = 1;
            state.time = 0;
            animation.Play();
        }

        public void Hide()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            AnimationState state = animation[animation.clip.name];
            state.speed = -1;
            state.time = state.length;
            animation.Play();
            StartCoroutine(DisableWhenPlayed());
        }

        IEnumerator DisableWhenPlayed()
        {
            while (animation.isPlaying)
            {
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}
