// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and Animator (plain: a played clip reports playing for its length).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class AnimationState
    {
        float t, at, s = 1;
        bool on;

        public AnimationClip clip;

        public float length => clip.length;
        public float time { get => on ? System.Math.Clamp(t + (Time.time - at) * s, 0, length) : t; set { t = value; at = Time.time; } }
        public float speed { get => s; set { time = time; s = value; } }
        public bool enabled { get => on; set { time = time; on = value; } }
        internal bool playing => on && (s > 0 ? time < length : s < 0 && time > 0);
    }

    public class Animation : Behaviour, IEnumerable
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip = new AnimationClip();

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name creates a new state here, where Unity's indexer gives null.
                if (!states.TryGetValue(name, out AnimationState s))
                    states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
                return s;
            }
        }

        public bool isPlaying => states.Values.Any(s => s.playing);

        /// <summary>
        /// Returns true even for a name with no clip, where Unity returns false.
        /// </summary>
        public bool Play(string name)
        {
            foreach (AnimationState s in states.Values) s.enabled = false;
            this[name].enabled = true;
            return true;
        }

        public void Rewind(string name) { this[name].time = 0; }
        /// <summary>
        /// Does nothing here, where Unity applies the current animation states to the object.
        /// </summary>
        public void Sample() { }
        public IEnumerator GetEnumerator() => states.Values.GetEnumerator();
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }
}
