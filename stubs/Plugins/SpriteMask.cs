// Stand-in for the project's own 2D sprite mask (SpriteMask): the masked rectangle and its materials, state only.
using UnityEngine;

public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
    public Material[] maskMaterials = new Material[1];
}
