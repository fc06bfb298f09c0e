// Stand-in for the Spine runtime (namespace Spine): host-given animations, events and bones played on tracks; not Spine's code.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    public class EventData
    {
        public EventData(string name) { Name = name; }

        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }
    }

    public class Animation
    {
        internal readonly List<Event> events = new List<Event>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        public IReadOnlyList<Event> Events => events;
    }

    public class BoneData
    {
        public BoneData(string name, float x, float y)
        {
            Name = name;
            X = x;
            Y = y;
        }

        public string Name { get; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    // Host-given skeleton data: the animations (with their events) and the bones (with their skeleton-space positions).
    public class SkeletonData
    {
        public readonly List<Animation> Animations = new List<Animation>();
        public readonly List<BoneData> Bones = new List<BoneData>();

        public Animation FindAnimation(string name) => Animations.Find(a => a.Name == name);

        public Animation AddAnimation(string name, float duration, params (float time, string eventName)[] events)
        {
            var a = new Animation(name, duration);
            foreach (var (time, eventName) in events)
                a.events.Add(new Event(time, new EventData(eventName)));
            Animations.Add(a);
            return a;
        }

        public BoneData AddBone(string name, float x, float y)
        {
            var b = new BoneData(name, x, y);
            Bones.Add(b);
            return b;
        }
    }

    public class Bone
    {
        public Bone(BoneData data) { Data = data; }

        public BoneData Data { get; }
        /// <summary>
        /// World position is the bone data's fixed position and never changes; in Spine it comes
        /// from the bone's pose and parent chain.
        /// </summary>
        public float WorldX => Data.X;
        public float WorldY => Data.Y;
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (var b in data.Bones)
                Bones.Add(new Bone(b));
        }

        public SkeletonData Data { get; }
        public List<Bone> Bones { get; } = new List<Bone>();

        public Bone FindBone(string boneName) => Bones.Find(b => b.Data.Name == boneName);
    }

    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public Animation Animation { get; }
        public bool Loop { get; set; }
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public bool IsComplete => TrackTime >= Animation.Duration;
    }

    // Tracks without mixing: each track has a current entry and a queue; Update advances track time and raises the
    // events the time passes (every loop of a looping entry), switching to a queued entry when its delay is reached.
    public class AnimationState
    {
        readonly Dictionary<int, List<TrackEntry>> tracks = new Dictionary<int, List<TrackEntry>>();

        public AnimationState(SkeletonData data) { Data = data; }

        public SkeletonData Data { get; internal set; }

        /// <summary>
        /// Only this event is raised here; Spine's AnimationState also raises Start, End, Complete
        /// and other track events, which this stub lacks.
        /// </summary>
        public event EventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex) =>
            tracks.TryGetValue(trackIndex, out var t) && t.Count > 0 ? t[0] : null;

        public void ClearTrack(int trackIndex) => tracks.Remove(trackIndex);

        public void ClearTracks() => tracks.Clear();

        TrackEntry NewEntry(int trackIndex, string animationName, bool loop)
        {
            var a = Data?.FindAnimation(animationName);
            // An unknown name logs an error and returns null, leaving the track as it was, where
            // Spine throws an ArgumentException.
            if (a == null)
            {
                Debug.LogError("Animation not found: " + animationName);
                return null;
            }
            return new TrackEntry(trackIndex, a, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = NewEntry(trackIndex, animationName, loop);
            if (e != null)
                tracks[trackIndex] = new List<TrackEntry> { e };
            return e;
        }

        // delay > 0: seconds after the previous entry starts; delay <= 0: the previous entry's duration (its next
        // loop completion if it loops) plus delay. On an empty track the entry starts after delay.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var e = NewEntry(trackIndex, animationName, loop);
            if (e == null)
                return null;
            if (!tracks.TryGetValue(trackIndex, out var t) || t.Count == 0)
            {
                e.Delay = Mathf.Max(0f, delay);
                tracks[trackIndex] = new List<TrackEntry> { e };
                return e;
            }
            if (delay <= 0)
            {
                var last = t[t.Count - 1];
                float d = last.Animation.Duration;
                if (last.Loop && d > 0)
                    d *= 1 + Mathf.Floor(last.TrackTime / d);
                delay = Mathf.Max(0f, d + delay);
            }
            e.Delay = delay;
            t.Add(e);
            return e;
        }

        public void Update(float delta)
        {
            foreach (var (index, t) in new List<KeyValuePair<int, List<TrackEntry>>>(tracks))
            {
                float left = delta;
                while (left > 0 && tracks.TryGetValue(index, out var now) && now == t && t.Count > 0)
                {
                    var cur = t[0];
                    if (cur.Delay > 0)
                    {
                        float used = Mathf.Min(cur.Delay, left);
                        cur.Delay -= used;
                        left -= used;
                        continue;
                    }
                    float to = cur.TrackTime + left;
                    bool next = t.Count > 1 && to >= t[1].Delay;
                    if (next)
                    {
                        float at = Mathf.Max(cur.TrackTime, t[1].Delay);
                        left = to - at;
                        to = at;
                    }
                    else
                        left = 0;
                    Advance(index, cur, to);
                    if (next && t.Count > 1 && t[0] == cur)
                    {
                        t.RemoveAt(0);
                        t[0].Delay = 0;
                    }
                }
            }
        }

        // Raises the events whose times lie in [TrackTime, to), repeating each loop when the entry loops; an event at
        // the very end of a non-looping animation fires when the end is reached.
        void Advance(int index, TrackEntry e, float to)
        {
            float from = e.TrackTime, d = e.Animation.Duration;
            e.TrackTime = to;
            var fired = new List<Spine.Event>();
            if (e.Loop && d > 0)
            {
                for (float start = Mathf.Floor(from / d) * d; start < to; start += d)
                    foreach (var ev in e.Animation.events)
                        if (start + ev.Time >= from && start + ev.Time < to)
                            fired.Add(ev);
            }
            else
                fired.AddRange(e.Animation.events.FindAll(ev =>
                    ev.Time >= from && ev.Time < to || to >= d && from < d && ev.Time >= d));
            foreach (var ev in fired)
                Event?.Invoke(this, index, ev);
        }
    }
}
