// Stand-in for UnityEngine's AnimationCurve and Keyframe (straight lines between keys, clamped at the ends).
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value;
    }

    [System.Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// A field here, so it can be edited in place, whereas Unity's keys property returns a
        /// copy.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }
    }
}
