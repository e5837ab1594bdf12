/*
 * Scroll view for mission cake cells: the position controller drives cell positions, and
 * UpdateData swaps in new rows.
 */
using UnityEngine;
using FancyScrollView;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class MissionCakeScrollView : FancyScrollView<MissionCakeUIData>
{
    [SerializeField] ScrollPositionController scrollPositionController = null;

    void Awake()
    {
        scrollPositionController.OnUpdatePosition(p => UpdatePosition(p, false));
    }

    public void UpdateData(List<MissionCakeUIData> data)
    {
        cellData = data;
        // The row count goes to the controller before UpdateContents refreshes the cells.
        scrollPositionController.SetDataCount(cellData.Count);
        UpdateContents();
    }
}
