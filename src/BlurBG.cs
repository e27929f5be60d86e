/*
 * Turns a blur effect on while this object is enabled and off when it is disabled, using the
 * assigned effect or else the main camera's.
 */
using UnityEngine;

public class BlurBG : MonoBehaviour
{
    public BlurEffect LoadBlurEffect;

    private BlurEffect blurEffect;

    public bool disableInNextTime = true;

    void Awake()
    {
        blurEffect = LoadBlurEffect ?? InterfaceController.MainCamera.GetComponent<BlurEffect>();
    }

    private void OnEnable()
    {
        if (blurEffect)
        {
            blurEffect.enabled = true;
        }
    }

    private void OnDisable()
    {
        if (blurEffect)
        {
            // Clearing disableInNextTime keeps the blur on through one disable; the flag then
            // resets, so the following disable turns the blur off.
            if (!disableInNextTime)
            {
                disableInNextTime = true;
                return;
            }

            blurEffect.enabled = false;
        }
    }
}
