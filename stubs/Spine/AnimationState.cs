// Replacement for spine-csharp's AnimationState and TrackEntry, written from the game's callers.
// Each track plays one entry: SetAnimation replaces it, AddAnimation queues the next one (a delay of
// 0 or less: when the current loop or the animation ends). Update moves the entries on, raising
// Start when an entry begins, Event for each event key passed, Complete when an animation reaches
// its end (each loop, for a looping one) and End when an entry is replaced or cleared. A finished
// non-looping entry stays current, holding its last pose, until something replaces it.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class TrackEntry
    {
        // Lower-case fields as spine-csharp keeps them internally (QuestAwardWindow reads and sets them).
        public Animation animation;
        public float trackTime;
        internal bool loop;
        internal float delay;
        internal TrackEntry next;
        internal bool applied;
        internal bool completed;

        public Animation Animation
        {
            get { return animation; }
        }
    }

    public class AnimationState
    {
        // Slack so that frame times adding up to a duration reach it.
        const float Slack = 0.0001f;

        readonly SkeletonData _data;
        readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        internal AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = delay;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null)
                last = last.next;
            if (delay <= 0f)
            {
                float duration = last.animation.Duration;
                if (last.loop && duration > 0f)
                    delay += duration * (1 + (int)(last.trackTime / duration));
                else
                    delay += Math.Max(duration, last.trackTime);
            }
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            _tracks[trackIndex] = null;
            Raise(End, current);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry current = _tracks[i];
                if (current == null)
                    continue;
                float d = delta;
                if (current.delay > 0f)
                {
                    current.delay -= d;
                    if (current.delay > 0f)
                        continue;
                    d = -current.delay;
                    current.delay = 0f;
                }
                float last = current.trackTime;
                current.trackTime += d;
                RaiseKeys(current, last);
                current.applied = true;
                if (_tracks[i] != current)
                    continue;
                float duration = current.animation.Duration;
                bool complete;
                if (current.loop)
                    complete = duration > 0f && (int)((current.trackTime + Slack) / duration) > (int)((last + Slack) / duration);
                else
                    complete = !current.completed && current.trackTime >= duration - Slack;
                if (complete)
                {
                    current.completed = true;
                    Raise(Complete, current);
                }
                TrackEntry next = current.next;
                if (_tracks[i] == current && next != null && current.trackTime >= next.delay - Slack)
                {
                    current.next = null;
                    next.trackTime = Math.Max(0f, current.trackTime - next.delay);
                    next.delay = 0f;
                    SetCurrent(i, next);
                }
            }
        }

        TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName) ?? new Animation(animationName, Animation.DefaultDuration);
            return new TrackEntry { animation = animation, loop = loop };
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            TrackEntry from = _tracks[trackIndex];
            _tracks[trackIndex] = entry;
            if (from != null)
                Raise(End, from);
            if (_tracks[trackIndex] == entry)
                Raise(Start, entry);
        }

        /// <summary>Raises Event for the keys between the last time and the new one (once per key, the first pass from 0).</summary>
        void RaiseKeys(TrackEntry entry, float last)
        {
            Event[] keys = entry.animation.events;
            if (keys == null || keys.Length == 0 || Event == null)
                return;
            float duration = entry.animation.Duration;
            float from = last, to = entry.trackTime;
            bool wraps = entry.loop && duration > 0f;
            if (wraps)
            {
                int cycle = (int)(last / duration);
                from -= cycle * duration;
                to -= cycle * duration;
            }
            if (!entry.applied)
                from = -1f;
            foreach (Event key in keys)
                if ((key.Time > from && key.Time <= to) || (wraps && to > duration && key.Time <= to - duration))
                    Event(entry, key);
        }

        static void Raise(TrackEntryDelegate handler, TrackEntry entry)
        {
            if (handler != null)
                handler(entry);
        }
    }
}
