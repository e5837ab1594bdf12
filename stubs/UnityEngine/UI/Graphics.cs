// Stand-in for Unity's UI graphics (Graphic, Image, Text): data holders, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public class Graphic : UIBehaviour {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic {
        float fill = 1f;

        public Sprite sprite { get; set; }
        /// <summary>
        /// Stored only; nothing is hit-tested here, unlike Unity's raycasts.
        /// </summary>
        public float alphaHitTestMinimumThreshold { get; set; }

        public float fillAmount {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic {
        string content = "";

        public string text {
            get { return content; }
            set { content = value ?? ""; }
        }
    }
}
