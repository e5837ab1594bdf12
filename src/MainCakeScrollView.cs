/*
 * Feeds main-cake data to the scrolling list. Awake forwards each position from the scroll
 * controller to the base view. UpdateData replaces the cell data, gives the controller the new
 * count, redraws the cells and then sets initState.
 */
using System.Collections.Generic;
using UnityEngine;
using FancyScrollView;
using Assets.SimpleLocalization;
using System;
using Lean.Pool;
using UnityEngine.SceneManagement;
using MEC;

public class MainCakeScrollView : FancyScrollView<MainCakeUIData>
{
    [SerializeField] ScrollPositionController scrollPositionController = default;

    public bool initState = false;

    void Awake()
    {
        scrollPositionController.OnUpdatePosition(
            (float p) => UpdatePosition(p));
    }

    public void UpdateData(List<MainCakeUIData> data)
    {
        cellData = data;
        scrollPositionController.SetDataCount(cellData.Count);
        UpdateContents();

        initState = true;
    }
}
