// Replacement for BayatGames' JsonFormatter (SerializeObject), written from its callers in src/; SimpleJSON reads the text back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace BayatGames.Serialization.Formatters.Json {
    public class JsonFormatter {
        // Objects are written by their runtime type: public fields and readable public properties
        // (delegates left out, a reference back up the tree written as null); dictionaries as
        // objects keyed by the key's text, other collections as arrays, enums as numbers.
        public static string SerializeObject(object value) {
            using (var stream = new MemoryStream()) {
                var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options)) {
                    Write(writer, value, new HashSet<object>(ReferenceEqualityComparer.Instance));
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static void Write(Utf8JsonWriter w, object value, HashSet<object> path) {
            if (value == null || (!value.GetType().IsValueType && path.Contains(value))) {
                w.WriteNullValue();
                return;
            }
            var type = value.GetType();
            if (value is string || value is char) {
                w.WriteStringValue(value.ToString());
            } else if (value is bool) {
                w.WriteBooleanValue((bool)value);
            } else if (type.IsEnum) {
                w.WriteNumberValue(Convert.ToInt64(value));
            } else if (value is float || value is double) {
                double d = Convert.ToDouble(value);
                if (double.IsNaN(d) || double.IsInfinity(d))
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                else if (value is float)
                    w.WriteNumberValue((float)value);
                else
                    w.WriteNumberValue(d);
            } else if (type.IsPrimitive || value is decimal) {
                w.WriteNumberValue(Convert.ToDecimal(value));
            } else {
                path.Add(value);
                if (value is IDictionary) {
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in (IDictionary)value) {
                        w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture));
                        Write(w, e.Value, path);
                    }
                    w.WriteEndObject();
                } else if (value is IEnumerable) {
                    w.WriteStartArray();
                    foreach (var item in (IEnumerable)value)
                        Write(w, item, path);
                    w.WriteEndArray();
                } else {
                    WriteMembers(w, value, type, path);
                }
                path.Remove(value);
            }
        }

        static void WriteMembers(Utf8JsonWriter w, object value, Type type, HashSet<object> path) {
            var names = new HashSet<string>();
            w.WriteStartObject();
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || !names.Add(f.Name))
                    continue;
                w.WritePropertyName(f.Name);
                Write(w, f.GetValue(value), path);
            }
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
                if (p.GetGetMethod() == null || p.GetIndexParameters().Length > 0
                    || typeof(Delegate).IsAssignableFrom(p.PropertyType) || !names.Add(p.Name))
                    continue;
                w.WritePropertyName(p.Name);
                Write(w, p.GetValue(value), path);
            }
            w.WriteEndObject();
        }
    }
}
