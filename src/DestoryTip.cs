/*
 * Lets other code or events destroy the GameObject this component is on.
 */
using UnityEngine;

public class DestoryTip : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
    public void DestoryTipsGameobject()
    {
        Destroy(gameObject);
    }
}
