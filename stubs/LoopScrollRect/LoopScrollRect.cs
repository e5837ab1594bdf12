// Replacement for the LoopScrollRect library (UnityEngine.UI.LoopScrollRect / LoopHorizontalScrollRect),
// written from its callers in src/: one cell per item made from the prefab under content, each sent ScrollCellIndex(i).
using System.Collections.Generic;

namespace UnityEngine.UI {
    public abstract class LoopScrollRect : MonoBehaviour {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public GameObject prefab;
        public RectTransform content;
        public int totalCount;
        public MovementType movementType = MovementType.Elastic;

        readonly List<GameObject> cells = new List<GameObject>();

        public void ClearCells() {
            foreach (var cell in cells) {
                cell.SetActive(false);
                Destroy(cell);
            }
            cells.Clear();
        }

        public void RefillCells() {
            ClearCells();
            for (int i = 0; i < totalCount; i++) {
                var cell = Instantiate(prefab, content);
                cell.SetActive(true);
                cell.SendMessage("ScrollCellIndex", i);
                cells.Add(cell);
            }
        }
    }

    public class LoopHorizontalScrollRect : LoopScrollRect {
    }
}
