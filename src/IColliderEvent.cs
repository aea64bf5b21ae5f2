/*
 * Callbacks for pointer press and drag with screen positions, plus release.
 */
using UnityEngine;

public interface IColliderEvent
{

    void OnPointDown(Vector3 mouseScreenPos);
    void OnPointDragHandler(Vector3 mouseScreenPos);
    void OnPointUpHandler();
}
