using MiriZa.SDK.ExEvent;

namespace Valdavio
{
    /// <summary>
    /// Events of the in-game lessons: a lesson's state changed or was reset, the grandfather's
    /// screen was closed, and a lesson is to be finished.
    /// </summary>
    public class IngameTutorialEvents
    {
        /// <summary>
        /// A lesson went from oldState to newState.
        /// </summary>
        public sealed class ChangeStateTutorial : BaseEvent
        {
            public ChangeStateTutorial(IngameTutorial.IngameTutorialTypes tutorial, IngameTutorialState oldState, IngameTutorialState newState)
            {
                this.tutorial = tutorial;
                this.oldState = oldState;
                this.newState = newState;
            }

            public IngameTutorial.IngameTutorialTypes tutorial { get; private set; }
            public IngameTutorialState oldState { get; private set; }
            public IngameTutorialState newState { get; private set; }

            public static void Call(IngameTutorial.IngameTutorialTypes tutorial, IngameTutorialState oldState, IngameTutorialState newState)
            {
                InternalCall(new ChangeStateTutorial(tutorial, oldState, newState));
            }
        }

        /// <summary>
        /// A running lesson was reset (the dog died, or its chest window closed without TNT).
        /// </summary>
        public sealed class ResetTutorial : BaseEvent
        {
            public ResetTutorial(IngameTutorial.IngameTutorialTypes tutorial)
            {
                this.tutorial = tutorial;
            }

            public IngameTutorial.IngameTutorialTypes tutorial { get; private set; }

            public static void Call(IngameTutorial.IngameTutorialTypes tutorial)
            {
                InternalCall(new ResetTutorial(tutorial));
            }
        }

        /// <summary>
        /// The grandfather's screen was closed.
        /// </summary>
        public sealed class OnCloseGFScreen : BaseEvent
        {
            public static void Call()
            {
                InternalCall(new OnCloseGFScreen());
            }
        }

        /// <summary>
        /// Asks to finish the lesson, if it is the one running.
        /// </summary>
        public sealed class FinishTutorial : BaseEvent
        {
            public FinishTutorial(IngameTutorial.IngameTutorialTypes tutorial)
            {
                this.tutorial = tutorial;
            }

            public IngameTutorial.IngameTutorialTypes tutorial { get; private set; }

            public static void Call(IngameTutorial.IngameTutorialTypes tutorial)
            {
                InternalCall(new FinishTutorial(tutorial));
            }
        }
    }
}
