/*
 * Lets a simple animator trigger ignore enters (HideStateFix) or exits (ShowStateFix), so its zone
 * can stay in whichever state it last reached.
 */
using SmartLocalization.Editor;
using UnityEngine;

public class ExtendedAnimatorTrigger : SimpleAnimatorTrigger
{
    public bool ShowStateFix;
    public bool HideStateFix;
    
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(!HideStateFix)
            base.OnTriggerEnter2D(other);
    }

    public override void OnTriggerExit2D(Collider2D other)
    {
        if(!ShowStateFix)
            base.OnTriggerExit2D(other);
    }
}
