// Stand-in for the point cloud gesture recognizer's template asset: the game only holds references to it.
using UnityEngine;

public class PointCloudGestureTemplate : ScriptableObject
{
}
