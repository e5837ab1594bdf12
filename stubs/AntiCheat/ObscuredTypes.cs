// Replacement for CodeStage AntiCheat's ObscuredInt and ObscuredString, written from their callers in src/; values are held plainly.
namespace CodeStage.AntiCheat.ObscuredTypes {
    public struct ObscuredInt {
        readonly int value;

        ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }

        public override string ToString() { return value.ToString(); }
    }

    public sealed class ObscuredString {
        readonly string value;

        ObscuredString(string value) { this.value = value; }

        // Values are not encrypted here, so the key has nothing to change.
        public static void SetNewCryptoKey(string newKey) { }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return (object)value == null ? null : value.value; }

        public static bool operator ==(ObscuredString a, ObscuredString b) { return (string)a == (string)b; }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return (string)a != (string)b; }

        public override bool Equals(object obj) { return obj is ObscuredString && ((ObscuredString)obj).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value; }
    }
}
