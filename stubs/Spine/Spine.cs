// Stand-in for the Spine runtime (Spine, Spine.Unity): skeleton animations as named durations with timed events, played on tracks.
using System;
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
        public Event(EventData data) { Data = data; }

        public EventData Data { get; }
    }

    public class Animation
    {
        internal readonly List<(float time, Event e)> Events = new List<(float time, Event e)>();

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; }
    }

    /// <summary>The skeleton's animations, which the scene gives.</summary>
    public class SkeletonData
    {
        private readonly List<Animation> _animations = new List<Animation>();

        /// <summary>
        /// The Spine runtime loads animations from exported skeleton files, but this stub builds
        /// them with this call instead.
        /// </summary>
        public SkeletonData AddAnimation(string name, float duration, params (float time, string name)[] events)
        {
            var animation = new Animation(name, duration);
            foreach (var e in events)
                animation.Events.Add((e.time, new Event(new EventData(e.name))));
            _animations.Add(animation);
            return this;
        }

        public Animation FindAnimation(string animationName) => _animations.Find(a => a.Name == animationName);
    }

    public class TrackEntry
    {
        public float time;
        public float endTime;
        public float timeScale = 1f;
        public bool loop;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            endTime = animation.Duration;
            this.loop = loop;
        }

        public Animation Animation { get; }
        public float EndTime => endTime;
    }

    public class AnimationState
    {
        private readonly Func<SkeletonData> _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        /// <summary>
        /// Spine's AnimationState takes an AnimationStateData with mix times, while this one reads
        /// animations through the delegate on each SetAnimation and does no mixing.
        /// </summary>
        public AnimationState(Func<SkeletonData> data) { _data = data; }

        public event EventDelegate Event;

        public float TimeScale { get; set; } = 1f;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = _data().FindAnimation(animationName)
                ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            return _tracks[trackIndex] = new TrackEntry(animation, loop);
        }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < _tracks.Count)
                _tracks[trackIndex] = null;
        }

        /// <summary>Advances every track and raises the events whose time it passes; a looping entry raises them again each loop.</summary>
        public void Update(float delta)
        {
            // Events are raised here while time advances, whereas in the Spine runtime Update only
            // moves time and Apply raises them.
            for (int i = 0; i < _tracks.Count; i++)
            {
                var entry = _tracks[i];
                if (entry == null)
                    continue;
                float before = entry.time, duration = entry.Animation.Duration;
                entry.time += delta * TimeScale * entry.timeScale;
                bool wraps = entry.loop && duration > 0;
                foreach (var (time, e) in entry.Animation.Events)
                {
                    int loop = wraps ? Math.Max(0, (int)(before / duration) - 1) : 0;
                    for (float at = time + loop * duration; at < entry.time; at = wraps ? time + ++loop * duration : float.MaxValue)
                    {
                        if (at >= before)
                            Event?.Invoke(this, i, e);
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>Set by the scene; copies share it.</summary>
        public SkeletonData SkeletonData;

        [NonSerialized] public AnimationState state;

        public SkeletonAnimation()
        {
            state = new AnimationState(() => SkeletonData);
        }

        private void Update()
        {
            state.Update(Time.deltaTime);
        }
    }
}
