// Stand-in for spine-csharp's AnimationState, TrackEntry, Animation, Event and EventData: each animation plays for
// Duration seconds, raises one event named like it half-way and Complete at the end of every cycle.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string name;
    }

    public class EventData
    {
        public string name;
    }

    public class Event
    {
        public EventData data;
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public int trackIndex;
        internal float time;
        internal bool finished;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>Stand-in only: how long every animation lasts (seconds of scaled time).</summary>
        public static float Duration = 1f;

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryEventDelegate Event;
        public event TrackEntryDelegate Complete;

        /// <summary>
        /// Any name is accepted and every animation lasts Duration; spine-csharp throws an
        /// ArgumentException for a name its skeleton data lacks.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { animation = new Animation { name = animationName }, loop = loop, trackIndex = trackIndex };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return tracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        /// <summary>
        /// This is public in spine-csharp and internal here; the half-way event is invented, since
        /// real Spine raises only events keyed in the animation's data.
        /// </summary>
        internal void Update(float dt)
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values))
            {
                float left = dt;
                while (left > 0 && !entry.finished && tracks.TryGetValue(entry.trackIndex, out var current) && current == entry)
                {
                    float half = Duration / 2, before = entry.time;
                    float step = System.Math.Min(left, Duration - before);
                    entry.time += step;
                    left -= step;
                    if (before < half && entry.time >= half)
                        Event?.Invoke(entry, new Event { data = new EventData { name = entry.animation.name } });
                    if (entry.time >= Duration && tracks.TryGetValue(entry.trackIndex, out current) && current == entry)
                    {
                        entry.time = 0;
                        entry.finished = !entry.loop;
                        Complete?.Invoke(entry);
                    }
                }
            }
        }
    }
}
