using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 涂抹检测点：画布本地坐标下的一组点，工具经过某点 gridSize.x * 0.01（或 0.005）以内即算涂到。
/// </summary>
[System.Serializable]
public class ScribbleCheckData
{
    public List<Vector2> checkPoints = new List<Vector2>();
    public Vector2 gridSize;
}
