// Stand-in for the 2D particle plugin (Particle2DSystem, Particle2DUGUI): Play keeps state only.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    bool playing;
    public void Play() => playing = true;
}

public class Particle2DUGUI : MonoBehaviour
{
    bool playing;
    public void Play() => playing = true;
}
