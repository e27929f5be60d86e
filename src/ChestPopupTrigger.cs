/*
 * A trigger that, on 2D trigger entry, only runs the base animator-trigger behaviour.
 */
using UnityEngine;

public class ChestPopupTrigger : SimpleAnimatorTrigger
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other); 
    }


}
