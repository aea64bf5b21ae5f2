/*
 * Touch gesture modes: none, single move, single or double rotate-and-zoom.
 */
using UnityEngine;

public enum TouchAction
{
    None,
    SingleMove,
    SingleRotateAndZoom,
    DoubleRotateAndZoom
}
