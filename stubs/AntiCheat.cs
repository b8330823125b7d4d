// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat): the Obscured value types as plain value
// wrappers (no encryption) and ObscuredPrefs stored on PlayerPrefs (a bool as the int 0 or 1).
// Only the conversions and operators the game uses: other operators would make its expressions
// ambiguous.
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    // The game only imports this namespace; a namespace without a type does not reach the game's assembly.
    static class DetectorsNamespace { }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt input) => new ObscuredInt(input.value + 1);
        public static ObscuredInt operator --(ObscuredInt input) => new ObscuredInt(input.value - 1);

        public override string ToString() => value.ToString();
    }

    public struct ObscuredFloat
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.value;

        public override string ToString() => value.ToString();
    }

    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.value;

        public override string ToString() => value.ToString();
    }

    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }

        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => ReferenceEquals(value, null) ? null : value.value;

        /// <summary>Compares the texts (two nulls are equal).</summary>
        public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
        public static bool operator !=(ObscuredString a, ObscuredString b) => !(a == b);

        public override bool Equals(object obj) => obj is ObscuredString o && value == o.value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }

    /// <summary>Preferences kept in PlayerPrefs under the same keys.</summary>
    public static class ObscuredPrefs
    {
        public static int GetInt(string key) => PlayerPrefs.GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static string GetString(string key) => PlayerPrefs.GetString(key, "");
        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);

        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

        public static void Save() => PlayerPrefs.Save();
    }
}
