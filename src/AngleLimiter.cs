/*
 * Clamps the target RectTransform's local Z rotation after each frame's updates to between -60 and
 * +60 degrees, and sets its height to topBorder whenever a clamp happens.
 */
using UnityEngine;

public class AngleLimiter : MonoBehaviour {

    public RectTransform RectTransform;
    public float topBorder = 250;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
	    var angle = RectTransform.transform.localRotation.eulerAngles;
        // Euler Z is read in the 0–360 range, so 90 clamps to 60 and 250 clamps to 300.
        if (angle.z > 60 && angle.z <= 180)
	    {
	        RectTransform.sizeDelta= new Vector2(RectTransform.sizeDelta.x, topBorder);
	        angle.z = 60;
	    }
        if (angle.z > 180 && angle.z <= 300)
        {
            RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, topBorder);
            angle.z = 300;
        }
	    RectTransform.transform.localRotation = Quaternion.Euler(angle);
	}
}
