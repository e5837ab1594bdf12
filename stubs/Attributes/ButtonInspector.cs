// Replacement for BasicTools.ButtonInspector's [Button] inspector attribute, written from its uses in src/ (a plain marker).
using System;

namespace BasicTools.ButtonInspector {
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ButtonAttribute : Attribute {
        public ButtonAttribute(string label, string methodName, bool registerUndo = false) { }
    }
}
