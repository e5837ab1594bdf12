/*
 * Serializable X and Y float ranges, defaulting to -12..12 and -38..8.
 */
using System;

[Serializable]
public class CameraLimitInfo
{
    public float[] BoundsX = {-12, 12};
    public float[] BoundsY = {-38, 8};
}
