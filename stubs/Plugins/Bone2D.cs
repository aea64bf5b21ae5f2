// Stand-in for the bone animation plugin (Bone2D): Armature with its Animator, and SpriteMesh; state only.
using System.Collections.Generic;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        readonly Dictionary<string, KeyValuePair<Texture2D, Material>> spriteMeshes = new Dictionary<string, KeyValuePair<Texture2D, Material>>();

        // The rig's Animator, on the armature or a child; one is added where the rig has none.
        public Animator animator => GetComponentInChildren<Animator>(true) ?? gameObject.AddComponent<Animator>();

        public void ChangeSpriteMesh(string name, Texture2D tex, Material mat)
            => spriteMeshes[name] = new KeyValuePair<Texture2D, Material>(tex, mat);
    }

    public class SpriteMesh : MonoBehaviour { }
}
