// Replacement for Malee's ReorderableArray<T> and [Reorderable], written from their callers in src/ (inspector list; a plain List here).
using System;
using System.Collections.Generic;

namespace Malee {
    [Serializable]
    public class ReorderableArray<T> : List<T> {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute {
        public ReorderableAttribute(string elementNameProperty = null, string elementNameOverride = null) {
        }
    }
}
