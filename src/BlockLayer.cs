/*
 * Loads an overlay prefab from Resources, tracks the last awakened copy statically, and destroys
 * it either immediately or after a delay.
 */
using UnityEngine;

public class BlockLayer : MonoBehaviour
{
    static BlockLayer m_instance;

    void Awake()
    {
        m_instance = this;
    }

    public static void Show(string name = "BlockLayer")
    {
        Instantiate<BlockLayer>(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0)
    {
        if (m_instance)
        {
            // Invoke finds Dispose by its name, so renaming that method breaks delayed removal.
            if (delay > 0)
                m_instance.Invoke("Dispose", delay);
            else
                m_instance.Dispose();
        }
    }

    public void Dispose()
    {
        Destroy(m_instance.gameObject);
        m_instance = null;
    }
}
