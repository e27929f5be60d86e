namespace Valdavio
{
    /// <summary>
    /// The framed tutorial window. While it is open the lesson hint text is not shown.
    /// </summary>
    public class FrameTutorialWindow : Singleton<FrameTutorialWindow>
    {
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }
    }
}
