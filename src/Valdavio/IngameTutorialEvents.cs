using MiriZa.SDK.ExEvent;

namespace Valdavio
{
    /// <summary>
    /// Events of the in-game lessons: a lesson's state changed or was reset, the grandfather's
    /// screen was closed, and a lesson is to be finished.
    /// </summary>
    public class IngameTutorialEvents
    {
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

        public sealed class OnCloseGFScreen : BaseEvent
        {
            public static void Call()
            {
                InternalCall(new OnCloseGFScreen());
            }
        }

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
