// Replacement for the FastString reusable string buffer, written from its callers in src/ (on StringBuilder).
using System.Text;

public class FastString {
    readonly StringBuilder builder;

    public FastString() { builder = new StringBuilder(); }
    public FastString(int initialCapacity) { builder = new StringBuilder(initialCapacity); }

    public void Set(string str) {
        builder.Length = 0;
        builder.Append(str);
    }

    public void Set(FastString str) { Set(str.ToString()); }

    public FastString Append(string str) {
        builder.Append(str);
        return this;
    }

    public FastString Append(int number) {
        builder.Append(number);
        return this;
    }

    public FastString Replace(string oldStr, string newStr) {
        builder.Replace(oldStr, newStr);
        return this;
    }

    public void Clear() { builder.Length = 0; }

    public override string ToString() { return builder.ToString(); }
}
