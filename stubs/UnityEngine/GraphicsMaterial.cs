// Stand-in for the Unity engine (UnityEngine): Shader (a name) and Material, which keeps its properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Never null here, unlike Unity, which gives null for a shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
        }

        T Get<T>(string name) { return properties.TryGetValue(name, out object v) ? (T)v : default(T); }

        /// <summary>
        /// True only once a value is set under the name here; Unity checks the properties its
        /// shader declares.
        /// </summary>
        public bool HasProperty(string name) { return properties.ContainsKey(name); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)Get<float>(name); }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return Get<Color>(name); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
    }
}
