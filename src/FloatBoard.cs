/*
 * Has no behaviour; it marks the floating board and holds its static start height.
 */
using UnityEngine;

public class FloatBoard : MonoBehaviour
{
    public static float boardStartY = -3f;//副板悬浮的世界坐标y值
}
