// Stand-in for Anti-Cheat Toolkit's ObscuredInt, ObscuredFloat and ObscuredBool: plain values, not obscured.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An int; converts to and from int implicitly.</summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// Holds the value as written; the Anti-Cheat Toolkit types keep it encrypted with a key in
        /// memory.
        /// </summary>
        readonly int value;

        ObscuredInt(int value) => this.value = value;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

        public static implicit operator int(ObscuredInt value) => value.value;

        public bool Equals(ObscuredInt other) => value == other.value;

        public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
    }

    /// <summary>A float; converts to and from float implicitly.</summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        readonly float value;

        ObscuredFloat(float value) => this.value = value;

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);

        public static implicit operator float(ObscuredFloat value) => value.value;

        public bool Equals(ObscuredFloat other) => value.Equals(other.value);

        public override bool Equals(object obj) => obj is ObscuredFloat other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
    }

    /// <summary>A bool; converts to and from bool implicitly.</summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        readonly bool value;

        ObscuredBool(bool value) => this.value = value;

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);

        public static implicit operator bool(ObscuredBool value) => value.value;

        public bool Equals(ObscuredBool other) => value == other.value;

        public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);

        public override int GetHashCode() => value.GetHashCode();

        public override string ToString() => value.ToString();
    }
}
