// Replacement for the UnityForge inspector attributes, written from their uses in src/ (plain markers: the editor drawing they drive does not exist here).
using System;

namespace UnityForge {
    public enum HighlightColor { Red, Orange }

    [AttributeUsage(AttributeTargets.Field)]
    public class ScenePathAttribute : Attribute {
        public ScenePathAttribute(bool fullPath, bool onlyFromBuildSettings, bool onlyEnabledScenes) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class GameObjectLayerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class GameObjectTagAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HighlightAttribute : Attribute {
        public HighlightAttribute(HighlightColor color) { }
    }
}
