using UnityEngine;

public class GroundCheckBehaviour : MonoBehaviour {

    public bool IsCollisioned;

        private void OnCollisionStay2D(Collision2D coll)
        {
            // Unity calls this every physics step while contact lasts; nothing in this class sets
            // the flag back to false.
            IsCollisioned = (coll != null);
        }
}
