/*
 * Keeps a RectTransform's anchors matched to the device safe area. It checks Screen.safeArea every
 * frame, in the editor too, and re-anchors only when the area changes.
 */
using UnityEngine;

namespace renvono.SafeAreaCanvas {
    [ExecuteInEditMode]
    public class SetCanvasBounds : MonoBehaviour {
        public RectTransform panel;
        public float RightOffset;
        public float BottomOffset;

        public float heightOffset;
        Rect lastSafeArea = new Rect(0, 0, 0, 0);

        void ApplySafeArea(Rect area)
        {
            panel.anchoredPosition = Vector2.zero;
            panel.sizeDelta = Vector2.zero;

            // For example, on a 1125x2436 screen, a safe area at y 102 with height 2232 gives
            // anchors from y 0.042 to 0.958.
            var anchorMin = area.position;
            var anchorMax = area.position + area.size;

            // Pixel coordinates to normalized
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;

            panel.anchorMin = anchorMin;
            panel.anchorMax = anchorMax;

            lastSafeArea = area;

        }

        void Update()
        {
            if (panel == null) return;

            Rect safeArea = Screen.safeArea;

            if (safeArea != lastSafeArea)
                ApplySafeArea(safeArea);
        }
    }
}
