/*
 * Rewrites the five colorAnimation entries of a legacy ParticleAnimator as an even blend from
 * colors[0] to colors[1].
 */
using UnityEngine;

public class ParticleColorSetter : MonoBehaviour
{
    public ParticleAnimator animator;
    public Color[] colors;

    void Start()
    {
        Color[] color = animator.colorAnimation;
        color[0] = colors[0];
        color[4] = colors[1];

        for (int i = 1; i < 5; i++)
        {
            // i / 4f gives 0.25, 0.5, 0.75 and 1, so entry 4 ends exactly at colors[1].
            color[i] = Color.Lerp(colors[0], colors[1], i / 4f);
        }

        animator.colorAnimation = color;
    }
}
