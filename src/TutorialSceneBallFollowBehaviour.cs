/*
 * Looks up, once in Start, the spawned item whose GUID string equals ItemGuid, searching the
 * regular items first and then the usable items. After that it copies the found object's position
 * onto this transform every frame.
 */
using System.Linq;
using UnityEngine;

public class TutorialSceneBallFollowBehaviour : MonoBehaviour
{
    public Transform Target;
    public string ItemGuid;
    
    void Start()
    {
        var target = Singleton<ItemsController>.Instance.Items.FirstOrDefault(behaviour => behaviour.iteminside != null && behaviour.iteminside.ItemGUIDString.Equals(ItemGuid));
        if (target == null)
        {
            target = Singleton<ItemsController>.Instance.useableItemsBehaviour.FirstOrDefault(behaviour => behaviour.useableItem != null && behaviour.useableItem.ItemGUIDString.Equals(ItemGuid));
        }
        if (target != null)
        {
            Target = target.transform;
        }
    }
    
    void Update()
    {
        // Unity's bool check on the Transform is also false for a target destroyed after Start.
        if (Target)
        {
            transform.position = Target.transform.position;
        }
    }
}
