/*
 * Drives a Spine-animated heal overlay. Show activates it and plays either the "in" intro or
 * "Idol". Completion events then chain "Idol" loops with occasional "Action" plays. Hide either
 * deactivates at once, or plays "Out" with a sound and smoke and deactivates when "Out" completes.
 * The hiding flag stops the completion handler from restarting idle during the exit.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class HealScreenController : Singleton<HealScreenController> {

    

    public SkeletonAnimation anim;
    public GameObject smokeAnimator;

    private bool hiding;

    public HealScreenController()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        anim.state.Complete += StateOnComplete;
	}

  
    void StateOnComplete(TrackEntry trackEntry)
    {
        var name = trackEntry.Animation.Name;
        if (!hiding && (name.Equals("Action") || name.Equals("in")))
        {
            anim.state.SetAnimation(0, "Idol", false);
            return;
        }
        if (name.Equals("Out"))
        {
            gameObject.SetActive(false);
            return;
        }
        if(!hiding && name.Equals("Idol"))
        {
            // Integer Random.Range(0, 5) returns 0 to 4, so after each idle loop there is a 1 in 5
            // chance of playing "Action".
            anim.state.SetAnimation(0, Random.Range(0, 5) == 4 ? "Action" : "Idol", false);
        }
    }


    public void Show(bool force)
    {
        hiding = false;
        // An active object counts as already shown, so it returns without restarting the
        // animation, though hiding has already been cleared.
        if (gameObject == null || gameObject.activeSelf)
        {
            return;
        }
        gameObject.SetActive(true);
        if (anim.state != null) {
            anim.state.SetAnimation(0, force ? "in" : "Idol", false);
        }
        else
        {
            anim.AnimationName = force ? "in" : "Idol";
        }
    }

    public void Hide(bool force)
    {
        try
        {

            hiding = true;
            if (force)
            {
                gameObject.SetActive(false);
            }
            else if(gameObject.activeSelf)
            {
                SoundsController.instance.PlaySound(AudioTypes.CURE, false);
                anim.AnimationName = null;
                anim.state.SetAnimation(0, "Out", false);
                smokeAnimator.gameObject.SetActive(true);
            }
        }
        catch (System.Exception)
        {

        }
    }
}
