/*
 * Moves a tutorial arrow between its placed position and a hole position, depending on whether the
 * dog is above or below y = 1. After each move it reattaches the screen arrow to its child. The
 * startPosActive flag records which position is current, so each move runs only on a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScreenArrowMover : MonoBehaviour
{
    public Vector3 holePosition;

    [SerializeField]
    private bool _hideOnGround;

    private bool undergroundArrow;
    private GameObject childObject;
    private Vector3 startPosition;
    private bool startPosActive = true;

    void Start()
    {
        // An arrow placed below y = 0 counts as underground, and its hole target is lowered by one
        // unit.
        undergroundArrow = transform.position.y < 0;
        childObject = transform.GetChild(0).gameObject;
        startPosition = transform.position;
        if (undergroundArrow)
        {
            holePosition.y--;
        }
    }

    void OnEnable()
    {
        // Runs the placement at once on a later enable, so the arrow does not show for a frame in
        // the wrong place; the first placement waits for Start to record the placed position.
        if (childObject != null)
            Update();
    }

    void Update()
    {
        if (childObject != null &&
            !childObject.activeSelf)
        {
            return;
        }

        InterfaceController.instance.screenArrow.gameObject.SetActive(true);

        // Above y = 1, a surface arrow stays at its placed position and an underground one moves
        // to the hole; below that height the roles swap.
        if (DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y > 1f)
        {
            if (undergroundArrow)
            {
                SetHolePos();
            }
            else
            {
                SetStartPos();
            }
        }
        else
        {
            if (!undergroundArrow)
            {
                SetHolePos();
            }
            else
            {
                SetStartPos();
            }
        }
    }

    private void SetStartPos()
    {
        if (startPosActive)
        {
            return;
        }

        this.transform.position = startPosition;
        this.transform.localScale = Vector3.one;
        startPosActive = true;
        InterfaceController.instance.screenArrow.SkipNextUpdate();
        InterfaceController.instance.screenArrow.SetParent(childObject);
    }

    private void SetHolePos()
    {
        if (!startPosActive)
        {
            return;
        }

        // Once the child is hidden, Update's first check returns early, so the arrow stays at the
        // hole until something reactivates the child.
        if (_hideOnGround)
        {
            if (childObject != null)
            {
                childObject.SetActive(false);
            }

            InterfaceController.instance.screenArrow.gameObject.SetActive(true);
        }

        transform.position = holePosition;
        if (!undergroundArrow)
        {
            // A surface arrow at the hole is flipped vertically, while an underground one keeps
            // its normal scale.
            transform.localScale = new Vector3(1f, -1f, 1f);
        }
        else
        {
            transform.localScale = Vector3.one;
        }

        startPosActive = false;
        InterfaceController.instance.screenArrow.SkipNextUpdate();
        InterfaceController.instance.screenArrow.SetParent(childObject);
    }
}
