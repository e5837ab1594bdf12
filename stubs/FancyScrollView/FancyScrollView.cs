// Replacement for the FancyScrollView library (FancyScrollView<TData>, FancyScrollViewCell<TData>,
// ScrollPositionController), written from its callers in src/: one cell per data item.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView {
    public abstract class FancyScrollView<TData> : MonoBehaviour {
        // Cell template, copied under cellContainer once per data item.
        [SerializeField] protected GameObject cellBase;
        [SerializeField] protected Transform cellContainer;
        // A cell's position is cellOffset + (its index - scroll position) * cellInterval.
        [SerializeField] protected float cellInterval = 0.2f;
        [SerializeField] protected float cellOffset = 0.5f;

        protected List<TData> cellData = new List<TData>();

        readonly List<FancyScrollViewCell<TData>> cells = new List<FancyScrollViewCell<TData>>();
        float currentPosition;

        // Makes missing cells, gives each cell its item, hides cells beyond the data.
        protected void UpdateContents() {
            while (cells.Count < cellData.Count) {
                var go = Instantiate(cellBase, cellContainer);
                cells.Add(go.GetComponent<FancyScrollViewCell<TData>>());
            }
            for (int i = 0; i < cells.Count; i++) {
                if (i < cellData.Count) {
                    cells[i].UpdateContent(cellData[i]);
                    cells[i].gameObject.SetActive(true);
                } else {
                    cells[i].gameObject.SetActive(false);
                }
            }
            UpdatePosition(currentPosition);
        }

        protected void UpdatePosition(float position, bool forceUpdateContents = false) {
            currentPosition = position;
            if (forceUpdateContents) {
                UpdateContents();
                return;
            }
            for (int i = 0; i < cells.Count && i < cellData.Count; i++)
                cells[i].UpdatePosition(cellOffset + (i - position) * cellInterval);
        }
    }

    public abstract class FancyScrollViewCell<TData> : MonoBehaviour {
        public abstract void UpdateContent(TData itemData);

        public abstract void UpdatePosition(float position);
    }

    // Holds the scroll position (in items) and reports each change to the view.
    public class ScrollPositionController : MonoBehaviour {
        Action<float> onUpdatePosition;
        int dataCount;
        float position;

        public void OnUpdatePosition(Action<float> callback) {
            onUpdatePosition = callback;
        }

        public void SetDataCount(int count) {
            dataCount = count;
        }

        public void JumpTo(int index) {
            position = Mathf.Clamp(index, 0, Mathf.Max(0, dataCount - 1));
            if (onUpdatePosition != null)
                onUpdatePosition(position);
        }
    }
}
