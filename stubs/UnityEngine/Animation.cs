// Stand-in for the Unity engine's legacy Animation: clips by name, states with time and speed, and
// clip curves on m_Enabled whose last key values are applied when a once-clip ends.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once, Loop }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
        float minimumLength;

        public float length
        {
            get => Math.Max(minimumLength, curves.SelectMany(c => c.curve.keys).Select(k => k.time).DefaultIfEmpty(0).Max());
            set => minimumLength = value;
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, type, propertyName, curve));
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time;
        public float speed = 1;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;

        public AnimationClip clip;
        public bool isPlaying => current != null;
        public bool IsPlaying(string name) => current != null && current.clip.name == name;

        public void AddClip(AnimationClip newClip, string newName)
        {
            newClip.name = newName;
            clips[newName] = newClip;
        }

        public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : null;

        public AnimationState this[string name] => GetClip(name) == null ? null : State(GetClip(name));

        AnimationState State(AnimationClip c)
        {
            if (!states.TryGetValue(c.name, out var s)) states[c.name] = s = new AnimationState { clip = c };
            return s;
        }

        public bool Play() => Play(clip);
        public bool Play(string name) => Play(GetClip(name));

        bool Play(AnimationClip c)
        {
            if (c == null) return false;
            current = State(c);
            // Time restarts at zero even when this clip is already playing. Unity's legacy Play
            // does not rewind a clip that is already playing.
            current.time = 0;
            return true;
        }

        /// <summary>Plays the clip at once: the game's only caller stops the animation first.</summary>
        public void PlayQueued(string name) => Play(name);

        public void Stop() => current = null;

        internal void Advance(float dt)
        {
            if (current == null) return;
            current.time += dt * current.speed;
            if (current.clip.wrapMode == WrapMode.Loop || current.time < current.clip.length) return;
            var ended = current.clip;
            current = null;
            foreach (var (path, type, _, curve) in ended.curves)
            {
                var target = path == "" ? gameObject : transform.Find(path)?.gameObject;
                bool on = curve.keys.Last().value != 0;
                if (target == null) continue;
                if (target.components.FirstOrDefault(type.IsInstanceOfType) is Behaviour b) b.enabled = on;
                else if (target.components.FirstOrDefault(type.IsInstanceOfType) is Renderer r) r.enabled = on;
            }
        }

        internal override Component Clone()
        {
            var copy = (Animation)base.Clone();
            copy.clips = new Dictionary<string, AnimationClip>(clips);
            copy.states = new Dictionary<string, AnimationState>();
            copy.current = null;
            return copy;
        }
    }
}
