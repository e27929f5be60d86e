using UnityEngine;

public class GroundCheckBehaviour : MonoBehaviour {

    public bool IsCollisioned;

        private void OnCollisionStay2D(Collision2D coll)
        {
            // Unity calls this every physics step while contact lasts; the flag drops when it ends.
            IsCollisioned = (coll != null);
        }

        private void OnCollisionExit2D(Collision2D coll)
        {
            IsCollisioned = false;
        }
}
