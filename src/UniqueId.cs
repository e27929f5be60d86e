/*
 * Component holding a single string id tagged with UniqueIdentifierAttribute.
 */
using UnityEngine;

public class UniqueId : MonoBehaviour {

	[UniqueIdentifier]
	public string uniqueId;
}
