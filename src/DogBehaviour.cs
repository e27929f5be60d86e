using System;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The dog in the world. TouchBehaviour calls Move each physics step with the direction the
/// player holds: the dog runs through free cells, drops through free cells below, digs into
/// diggable blocks (not deeper than its courage allows, ScareController) and stops at stones and
/// solid blocks. Its MovementState is reported through OnStateChange. The tutorial can stop it and
/// make it ignore the player.
/// </summary>
public class DogBehaviour : MonoBehaviour
{
    /// <summary>
    /// The dog's skeleton: which way it faces and what it plays. Its look is the dog being played.
    /// </summary>
    [Serializable]
    public class DogAnimator
    {
        public SkeletonAnimation skeleton;

        private DogAnimations _waitedAnimation;
        private Action<DogAnimations> _onComplete;

        public DogAnimation currentDogAnimation
        {
            get { return DogsController.GetDog(); }
        }

        /// <summary>Flipped, the dog faces left.</summary>
        public void SetFlip(bool flip)
        {
            Vector3 scale = skeleton.transform.localScale;
            scale.x = Mathf.Abs(scale.x) * (flip ? -1 : 1);
            skeleton.transform.localScale = scale;
        }

        /// <summary>
        /// Plays the animation once, calls onComplete when it ends, then goes back to idle.
        /// </summary>
        public void ShowAnimation(DogAnimations animation, Action<DogAnimations> onComplete)
        {
            _waitedAnimation = animation;
            _onComplete = onComplete;
            skeleton.state.SetAnimation(0, animation.ToString(), false);
            skeleton.state.AddAnimation(0, DogAnimations.Idle.ToString(), true, 0);
        }

        public void PlayIdle()
        {
            _onComplete = null;
            skeleton.state.SetAnimation(0, DogAnimations.Idle.ToString(), true);
        }

        public void OnComplete(TrackEntry entry)
        {
            if (_onComplete == null || entry.Animation.Name != _waitedAnimation.ToString())
                return;
            Action<DogAnimations> callback = _onComplete;
            _onComplete = null;
            callback(_waitedAnimation);
        }
    }

    public static DogBehaviour instance;
    /// <summary>The dog's position, updated once a frame.</summary>
    public static Vector3 DOG_POS_IN_CURRENT_FRAME;

    public DogAnimator dogAnimator = new DogAnimator();
    /// <summary>Cells a second.</summary>
    public float runSpeed = 3f;
    public float digSpeed = 1f;
    /// <summary>Layers probed for stones in the way (Neighbour.OverlapBlock).</summary>
    public int mapLayerMask;

    public event Action<MovementState> OnStateChange;

    public MovementState state { get; private set; }

    private bool _tutorialIgnore;
    private bool _blocked;

    void Awake()
    {
        instance = this;
        DOG_POS_IN_CURRENT_FRAME = transform.position;
    }

    void Start()
    {
        dogAnimator.skeleton.state.Complete += dogAnimator.OnComplete;
    }

    void Update()
    {
        DOG_POS_IN_CURRENT_FRAME = transform.position;
        // The mini-map opens its fog round the cell the dog is in (column x, row -y).
        if (MiniMapManager.IsFogInit && MiniMapManager.Instance != null)
            MiniMapManager.Instance.OnEnterToCell(Mathf.RoundToInt(transform.position.x), -Mathf.RoundToInt(transform.position.y));
        if (Singleton<ItemsController>.Instance != null)
            Singleton<ItemsController>.Instance.OnEnterToCell(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
    }

    /// <summary>
    /// One physics step toward the held direction; Undefined, a sleeping or dead dog, or the
    /// tutorial's ignore stop it. A stone, a block it may not dig, a side wall or the map's bottom
    /// stops it too, and the first bump raises DogEvents.OnFailDigStone or OnFailDigAnyProblem.
    /// </summary>
    public void Move(Direction direction)
    {
        if (direction == Direction.Undefined || _tutorialIgnore || Singleton<SleepController>.Instance.IsSleeping ||
            !Singleton<DeathContoller>.Instance.IsAlive)
        {
            _blocked = false;
            JustStopDog();
            return;
        }

        bool down = (direction & Direction.Down) == Direction.Down;
        MovementState moving = down ? MovementState.Fall : MovementState.Run;
        float speed = runSpeed;
        Neighbour next = Neighbour.OverlapBlock(transform.position, direction, mapLayerMask);
        // The map's side walls and its bottom stop the dog, as a block it may not dig does.
        int column = Mathf.RoundToInt(transform.position.x + (direction == Direction.Right ? 0.6f : direction == Direction.Left ? -0.6f : 0f));
        int row = Mathf.RoundToInt(transform.position.y - (down ? 0.6f : 0f));
        if (column < 0 || column >= MapController.MAP_WIDTH || row < -MapController.MAP_HEIGTH)
        {
            Block(false);
            return;
        }
        if (next.Type == Neighbour.NType.Stone)
        {
            if (IngameTutorial.CheckStoneAround()) IngameTutorial.StartTntExplodeTutorial();
            Block(true);
            return;
        }
        if (next.BC != null && !next.IsEmpty)
        {
            if (!next.IsDigable || (down && !Singleton<ScareController>.Instance.CanDig()))
            {
                if (next.IsDigable && Singleton<IngameTutorial>.Instance != null) IngameTutorial.OnFearStart();
                Block(false);
                return;
            }
            moving = MovementState.Dig;
            speed = digSpeed;
        }

        _blocked = false;
        Vector3 step = Vector3.zero;
        step.x = ((direction & Direction.Right) == Direction.Right ? 1 : 0) - ((direction & Direction.Left) == Direction.Left ? 1 : 0);
        step.y = ((direction & Direction.Up) == Direction.Up ? 1 : 0) - (down ? 1 : 0);
        transform.position += step * speed * Time.deltaTime;
        // A cell the dog digs into is empty once the dog is in it.
        if (moving == MovementState.Dig)
            MapController.Instance.ExplodeZone(0, transform.position, false, false, null, false, false, false, true);
        SetState(moving);
    }

    private void Block(bool byStone)
    {
        JustStopDog();
        if (_blocked)
            return;
        _blocked = true;
        if (byStone)
            DogEvents.OnFailDigStone.Call();
        else
            DogEvents.OnFailDigAnyProblem.Call();
    }

    public void JustStopDog()
    {
        SetState(MovementState.NOTHING);
    }

    public void PlayIdle()
    {
        dogAnimator.PlayIdle();
    }

    /// <summary>While ignoring, the dog stands and the player's touches do not move it.</summary>
    public void SetTutorialIgnore(bool ignore)
    {
        _tutorialIgnore = ignore;
        if (ignore)
            JustStopDog();
    }

    private void SetState(MovementState value)
    {
        if (state == value)
            return;
        state = value;
        if (OnStateChange != null)
            OnStateChange(value);
    }
}
