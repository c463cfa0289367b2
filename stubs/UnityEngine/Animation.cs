// Stand-in for Unity's legacy Animation, AnimationState and AnimationClip: no pose is animated; clips keep time
// from their placeholder lengths, end in scaled time and may fire events during the clip or at its end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        float acc, mark, spd = 1f;
        internal bool playing;
        // Events named by the clip: at a time in seconds, or (at < 0) at the clip's end; fired once per play.
        internal sealed class ClipEvent { public string method, arg; public float at = -1f; public bool fired; }
        internal readonly List<ClipEvent> events = new List<ClipEvent>();
        internal Animation owner;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length { get { return clip.length; } }
        public WrapMode wrapMode { get; set; }

        public float time
        {
            get { return playing ? acc + (Time.time - mark) * spd : acc; }
            set { acc = value; mark = Time.time; }
        }

        public float speed
        {
            get { return spd; }
            set { time = time; spd = value; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        WrapMode Mode { get { return wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode; } }
        internal bool Ended
        {
            get { WrapMode m = Mode; return m != WrapMode.Loop && m != WrapMode.PingPong && m != WrapMode.ClampForever && time >= length; }
        }
        // As in Unity, a clip counts as playing until the animation update that ends it (and fires its event).
        internal bool IsPlaying { get { return playing; } }
        internal void Start() { playing = true; time = 0f; events.ForEach(e => e.fired = false); }
        internal void Stop() { playing = false; time = 0f; }
    }

    public class Animation : Behaviour
    {
        // Placeholder clips, "Name:length[:WrapMode][:EventMethod[:arg][@time][,EventMethod2[:arg2][@time2]...]];..."
        // (first = default). An event with @time fires once the clip has played that many seconds, one without at the clip's end.
        public string clips;
        public bool playAutomatically = true;
        public WrapMode wrapMode;

        sealed class Runtime
        {
            public string parsedFrom;
            public readonly List<AnimationState> states = new List<AnimationState>();
            public bool seenActive;
        }

        // Kept outside the fields so that a cloned Animation starts with its own states.
        static readonly ConditionalWeakTable<Animation, Runtime> runtimes = new ConditionalWeakTable<Animation, Runtime>();
        static readonly List<Animation> all = new List<Animation>();

        static Animation() { Engine.Ticked += Tick; }

        public Animation() { all.Add(this); }

        List<AnimationState> States
        {
            get
            {
                Runtime r = runtimes.GetValue(this, a => new Runtime());
                if (r.parsedFrom != clips)
                {
                    r.parsedFrom = clips;
                    r.states.Clear();
                    foreach (string entry in (clips ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] p = entry.Trim().Split(':');
                        AnimationState s = Add(p[0]);
                        if (p.Length > 1) s.clip.length = float.Parse(p[1], CultureInfo.InvariantCulture);
                        int i = 2;
                        WrapMode w;
                        if (p.Length > i && Enum.TryParse(p[i], out w)) { s.wrapMode = w; i++; }
                        foreach (string ev in string.Join(":", p, i, p.Length - i).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] at = ev.Split('@');
                            string[] m = at[0].Split(new[] { ':' }, 2);
                            AnimationState.ClipEvent e = new AnimationState.ClipEvent { method = m[0], arg = m.Length > 1 ? m[1] : null };
                            if (at.Length > 1) e.at = float.Parse(at[1], CultureInfo.InvariantCulture);
                            s.events.Add(e);
                        }
                    }
                }
                return r.states;
            }
        }

        AnimationState Add(string clipName)
        {
            AnimationState s = new AnimationState { name = clipName, owner = this, clip = new AnimationClip { name = clipName } };
            runtimes.GetValue(this, a => new Runtime()).states.Add(s);
            return s;
        }

        // An unknown name gets a clip of length 0.
        AnimationState Find(string clipName)
        {
            return States.Find(s => s.name == clipName) ?? Add(clipName);
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public AnimationClip GetClip(string name) { return Find(name).clip; }

        public bool isPlaying { get { return States.Exists(s => s.IsPlaying); } }

        public bool IsPlaying(string name) { return Find(name).IsPlaying; }

        public bool Play()
        {
            List<AnimationState> list = States;
            return list.Count > 0 && Play(list[0].name);
        }

        public bool Play(PlayMode mode) { return Play(); }

        // Like Unity: stops the other clips; a clip still playing is not rewound.
        public bool Play(string name)
        {
            if (!gameObject.activeInHierarchy) return false;
            runtimes.GetValue(this, a => new Runtime()).seenActive = true;
            AnimationState target = Find(name);
            foreach (AnimationState s in States)
                if (s != target) s.Stop();
            if (!target.IsPlaying) target.Start();
            return true;
        }

        public void CrossFade(string name) { Play(name); }

        public void Stop()
        {
            foreach (AnimationState s in States) s.Stop();
        }

        static void Tick()
        {
            all.RemoveAll(a => a == null);
            foreach (Animation a in all.ToArray())
            {
                if (a != null) a.Step();
            }
        }

        // Plays the default clip on activation, stops all on deactivation, and ends finished clips firing their events.
        void Step()
        {
            Runtime r = runtimes.GetValue(this, a => new Runtime());
            bool active = enabled && !gameObject.template && gameObject.activeInHierarchy;
            if (active && !r.seenActive && playAutomatically) Play();
            if (!active && r.seenActive) Stop();
            r.seenActive = active;
            foreach (AnimationState s in States.ToArray())
            {
                foreach (AnimationState.ClipEvent e in s.events.ToArray())
                    if (e.at >= 0f && !e.fired && s.playing && s.time >= e.at && this != null) { e.fired = true; Fire(e); }
                if (!s.playing || !s.Ended) continue;
                s.Stop();
                foreach (AnimationState.ClipEvent e in s.events.ToArray())
                    if (e.at < 0f && this != null) Fire(e);
            }
        }

        void Fire(AnimationState.ClipEvent e)
        {
            if (e.arg == null) gameObject.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
            else gameObject.SendMessage(e.method, EventArg(e.method, e.arg), SendMessageOptions.DontRequireReceiver);
        }

        // The event's argument, converted to the receiving method's parameter type (enum, int, float or string).
        object EventArg(string method, string arg)
        {
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        if (m.Name != method || ps.Length != 1) continue;
                        Type pt = ps[0].ParameterType;
                        if (pt.IsEnum) return Enum.Parse(pt, arg);
                        if (pt == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
                        if (pt == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
                        return arg;
                    }
                }
            }
            return arg;
        }
    }
}
