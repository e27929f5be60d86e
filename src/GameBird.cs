/*
 * Moves a sprite sideways at one unit per second along a sine or cosine wave, and deactivates it
 * outside x -1 to 61. For birds, time on screen while the dog is above y 0 is counted. Past 10
 * seconds, one LOOK_FOR_BIRD achievement progress is added.
 */
using UnityEngine;

public class GameBird : MonoBehaviour
{
    public float yOfsset;
    public bool negativeMove;
    public bool cosMove;
    public SpriteRenderer SpriteRenderer;
    public Animator animator;
    public bool isBird;
    /// <summary>
    /// Static, so every GameBird shares it; each Update overwrites it before use.
    /// </summary>
    private static Vector3 pos;
    private bool visible;
    private float timeOfVisible;

    public void SetAnimator()
    {
        if (animator.runtimeAnimatorController != null)
            return;
        animator.runtimeAnimatorController = BirdController.GetAnimator();
    }

    public void Update()
    {
        pos = transform.position;
        // negativeMove true moves right. The wave is y = 0.5·cos or sin(x·π/8) + yOfsset, with a
        // period of 16 units. At x 4 the cosine gives yOfsset, and at x 0 it gives yOfsset + 0.5.
        pos = new Vector2(pos.x + Time.deltaTime * ((negativeMove) ? 1 : -1), cosMove ? GetCosPos(pos.x) : GetSinPos(pos.y));
        if (pos.x < -1.0f || pos.x > 61.0f)
            gameObject.SetActive(false);
        transform.position = pos;
        if (this.visible && DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y > 0.0f)
        {
            this.timeOfVisible += Time.deltaTime;
            if (this.timeOfVisible > 10.0f)
            {
                AchievementEvents.OnProgressAdd.Call(AchievementConditionTypes.LOOK_FOR_BIRD, 1f);
                // Progress is added once per spell of visibility; OnBecameVisible re-arms it.
                this.visible = false;
                this.timeOfVisible = 0.0f;
            }
        }
    }

    private float GetCosPos(float y)
    {
        return Mathf.Cos(pos.x / 8.0f * Mathf.PI) / 2.0f + yOfsset;
    }

    private float GetSinPos(float y)
    {
        return Mathf.Sin(pos.x / 8.0f * Mathf.PI) / 2.0f + yOfsset;
    }

    public void OnBecameVisible()
    {
        if (!this.isBird)
            return;
        this.visible = true;
        this.timeOfVisible = 0.0f;
    }

    public void OnBecameInvisible()
    {
        if (!this.isBird)
            return;
        this.visible = false;
        this.timeOfVisible = 0.0f;
    }
}
