// Replacement for spine-csharp's skeleton data (Spine.Skeleton, SkeletonData, Animation, Event,
// EventData), written from the game's callers. No skeleton files ship with the scripts, so a
// skeleton has no slots and its data lists no animations: an animation that the data does not list
// plays for Animation.DefaultDuration (one second) and has no event keys. A host or a test may add
// an animation with its own duration and event keys to skeleton.Data.Animations.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly SkeletonData _data = new SkeletonData();

        public SkeletonData Data
        {
            get { return _data; }
        }

        /// <summary>There are no slots without skeleton data: showing or hiding an attachment changes nothing.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
        }
    }

    public class SkeletonData
    {
        readonly List<Animation> _animations = new List<Animation>();

        public List<Animation> Animations
        {
            get { return _animations; }
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in _animations)
                if (a.name == animationName)
                    return a;
            return null;
        }
    }

    public class Animation
    {
        /// <summary>The length of an animation that the skeleton data does not list.</summary>
        public const float DefaultDuration = 1f;

        // Lower-case name as spine-csharp keeps it internally (QuestAwardWindow reads it).
        public string name;
        internal readonly Event[] events;

        public Animation(string name, float duration, params Event[] events)
        {
            this.name = name;
            Duration = duration;
            this.events = events;
        }

        public string Name
        {
            get { return name; }
        }

        public float Duration { get; set; }
    }

    /// <summary>An event key in an animation, raised through AnimationState.Event when play passes its time.</summary>
    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public float Time { get; private set; }

        public EventData Data { get; private set; }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
