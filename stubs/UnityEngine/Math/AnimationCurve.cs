// Stand-in for UnityEngine's AnimationCurve, Keyframe and WrapMode (Unity can't run here): a keyframed float curve evaluated by cubic Hermite interpolation of the keys' tangents, with pre/post wrap modes.
using System;

namespace UnityEngine
{
    // How time outside a curve's (or clip's) key range is handled. For curves, Once/Clamp/ClampForever/Default all clamp.
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    // One key of an AnimationCurve: a value at a time, with the incoming and outgoing slopes (value per second).
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        // Sorted by time. Public so that a reflection-based serializer sees it.
        public Keyframe[] m_Keys = new Keyframe[0];
        public WrapMode m_PreWrapMode = WrapMode.ClampForever;
        public WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // A copy of the keys; assigning stores a copy sorted by time.
        public Keyframe[] keys
        {
            get => m_Keys == null ? new Keyframe[0] : (Keyframe[])m_Keys.Clone();
            set
            {
                var copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Keys = copy;
            }
        }

        public int length => m_Keys == null ? 0 : m_Keys.Length;

        public Keyframe this[int index] => m_Keys[index];

        public WrapMode preWrapMode
        {
            get => m_PreWrapMode;
            set => m_PreWrapMode = value;
        }

        public WrapMode postWrapMode
        {
            get => m_PostWrapMode;
            set => m_PostWrapMode = value;
        }

        // Inserts the key in time order; returns its index, or -1 if a key already exists at that time.
        public int AddKey(Keyframe key)
        {
            var list = m_Keys ?? new Keyframe[0];
            int index = 0;
            while (index < list.Length && list[index].time < key.time) index++;
            if (index < list.Length && list[index].time == key.time) return -1;
            var result = new Keyframe[list.Length + 1];
            Array.Copy(list, 0, result, 0, index);
            result[index] = key;
            Array.Copy(list, index, result, index + 1, list.Length - index);
            m_Keys = result;
            return index;
        }

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k == null || k.Length == 0) return 0f;
            if (k.Length == 1) return k[0].value;

            float start = k[0].time, end = k[k.Length - 1].time, span = end - start;
            if (time < start)
            {
                if (span <= 0f) return k[0].value;
                time = Wrap(time, start, span, m_PreWrapMode);
            }
            else if (time > end)
            {
                if (span <= 0f) return k[k.Length - 1].value;
                time = Wrap(time, start, span, m_PostWrapMode);
            }

            // Segment [lo, lo + 1] containing time.
            int lo = 0, hi = k.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (k[mid].time <= time) lo = mid; else hi = mid;
            }
            return Hermite(k[lo], k[hi], time);
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
                default: return Mathf.Clamp(time, start, start + span);
            }
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float m0 = k0.outTangent, m1 = k1.inTangent;
            // An infinite tangent means a step: hold the left key's value until the next key.
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        // Straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Flat-tangent S-curve from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
            => Linear(timeStart, value, timeEnd, value);

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode || length != other.length) return false;
            for (int i = 0; i < length; i++)
            {
                Keyframe a = m_Keys[i], b = other.m_Keys[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent) return false;
            }
            return true;
        }

        public override bool Equals(object o) => o is AnimationCurve c && Equals(c);
        public override int GetHashCode() => length.GetHashCode() ^ m_PreWrapMode.GetHashCode() ^ (m_PostWrapMode.GetHashCode() << 4);
    }
}
