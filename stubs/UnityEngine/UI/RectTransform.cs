// Stand-in for Unity's RectTransform, RectTransformUtility, CanvasGroup and RectOffset: plain data, nothing is drawn.
namespace UnityEngine {
    public class RectTransform : Transform {
        /// <summary>
        /// Stored only: unlike Unity, these values never move the transform or change its rect.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
    }

    public static class RectTransformUtility {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) {
            Vector3 p = cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
            return new Vector2(p.x, p.y);
        }
    }

    public sealed class CanvasGroup : Behaviour {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class RectOffset {
        public int left { get; set; }
    }
}
