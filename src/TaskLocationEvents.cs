/*
 * Defines the location quest events, raised through the ExEvent base's InternalCall.
 * OnTaskLocationStateChange carries the old and new state; TaskLocationController.SetStateOfTask
 * raises it and LocationTaskTrigger handles it. OnGrandmaCome carries no data, and its Call builds
 * the same empty event whatever states it is given.
 */
using MiriZa.SDK.ExEvent;

public class TaskLocationEvents
{

    public sealed class OnTaskLocationStateChange: BaseEvent
    {
        public OnTaskLocationStateChange(TaskLocationState oldValue, TaskLocationState newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public TaskLocationState oldValue { get; private set; }
        public TaskLocationState newValue { get; private set; }

        /// <summary>Call event with given params</summary>
        public static void Call(TaskLocationState oldValue, TaskLocationState newValue)
        {
            InternalCall(new OnTaskLocationStateChange(oldValue, newValue));
        }
    }
    public sealed class OnGrandmaCome : BaseEvent
    {
        public OnGrandmaCome()
        {

        }

        /// <summary>Call event with given params</summary>
        public static void Call(TaskLocationState oldValue, TaskLocationState newValue)
        {
            InternalCall(new OnGrandmaCome());
        }
    }

}
