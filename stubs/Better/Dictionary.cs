// Replacement for the Better collections' Better.Dictionary, written from its callers in src/: a plain Dictionary.
namespace Better {
    public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> {
    }
}
