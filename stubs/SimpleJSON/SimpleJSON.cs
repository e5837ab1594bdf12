// Replacement for the SimpleJSON library (JSON.Parse, JSONNode), written from its callers in src/, on System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {
    public static class JSON {
        public static JSONNode Parse(string text) {
            return JSONNode.Parse(text);
        }
    }

    // One parsed value. A missing key or index, empty text and JSON null all give an empty node
    // (Value "", Count 0) that compares equal to null and to "".
    public class JSONNode {
        enum Kind { None, String, Number, Bool, Array, Object }

        Kind kind;
        string text = "";
        List<string> keys;
        List<JSONNode> items;

        public static JSONNode Parse(string text) {
            if (string.IsNullOrWhiteSpace(text))
                return new JSONNode();
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            // Text that System.Text.Json rejects throws JsonException here, while SimpleJSON's own
            // lenient parser accepts much of such text, unquoted tokens for example.
            using (var doc = JsonDocument.Parse(text, options)) {
                return From(doc.RootElement);
            }
        }

        static JSONNode From(JsonElement e) {
            var node = new JSONNode();
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    node.kind = Kind.Object;
                    node.keys = new List<string>();
                    node.items = new List<JSONNode>();
                    foreach (var p in e.EnumerateObject()) {
                        int i = node.keys.IndexOf(p.Name);
                        if (i >= 0) {
                            node.items[i] = From(p.Value);
                        } else {
                            node.keys.Add(p.Name);
                            node.items.Add(From(p.Value));
                        }
                    }
                    break;
                case JsonValueKind.Array:
                    node.kind = Kind.Array;
                    node.items = new List<JSONNode>();
                    foreach (var item in e.EnumerateArray())
                        node.items.Add(From(item));
                    break;
                case JsonValueKind.String:
                    node.kind = Kind.String;
                    node.text = e.GetString();
                    break;
                case JsonValueKind.Number:
                    node.kind = Kind.Number;
                    // The number keeps its text as written, so Value gives "1.50" for 1.50;
                    // SimpleJSON stores a double and gives "1.5".
                    node.text = e.GetRawText();
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    node.kind = Kind.Bool;
                    node.text = e.ValueKind == JsonValueKind.True ? "true" : "false";
                    break;
            }
            return node;
        }

        int IndexOfKey(string key) {
            if (keys == null || key == null)
                return -1;
            return keys.IndexOf(key);
        }

        bool IsEmpty {
            get { return kind == Kind.None; }
        }

        public JSONNode this[string key] {
            get {
                int i = IndexOfKey(key);
                return i >= 0 ? items[i] : new JSONNode();
            }
        }

        // On an object, the value at that position (keys keep the order of the text).
        public JSONNode this[int index] {
            get { return items != null && index >= 0 && index < items.Count ? items[index] : new JSONNode(); }
        }

        public int Count {
            get { return items == null ? 0 : items.Count; }
        }

        public IEnumerable<JSONNode> Keys {
            get {
                if (keys != null) {
                    foreach (var k in keys)
                        yield return k;
                }
            }
        }

        public bool Contains(string key) {
            return IndexOfKey(key) >= 0;
        }

        public string Value {
            get { return text; }
        }

        public double AsDouble {
            get {
                if (kind == Kind.Bool)
                    return text == "true" ? 1 : 0;
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public int AsInt {
            get { return (int)AsDouble; }
        }

        public float AsFloat {
            get { return (float)AsDouble; }
        }

        public static implicit operator string(JSONNode node) {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        public static implicit operator int(JSONNode node) {
            return ReferenceEquals(node, null) ? 0 : node.AsInt;
        }

        public static implicit operator JSONNode(string s) {
            return new JSONNode { kind = Kind.String, text = s ?? "" };
        }

        public static bool operator ==(JSONNode a, object b) {
            if (ReferenceEquals(a, b))
                return true;
            bool aEmpty = ReferenceEquals(a, null) || a.IsEmpty;
            if (b == null)
                return aEmpty;
            var s = b as string;
            if (s != null)
                return !ReferenceEquals(a, null) && a.items == null && a.text == s;
            var n = b as JSONNode;
            return !ReferenceEquals(n, null) && aEmpty && n.IsEmpty;
        }

        public static bool operator !=(JSONNode a, object b) {
            return !(a == b);
        }

        public override bool Equals(object obj) {
            return this == obj;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
