// Stand-in for UnityEngine's rendering and physics pieces (Renderer, Material, Sprite, Texture, Collider, CanvasGroup): they hold what is set on them; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        // The renderer whose own instance this is (see Renderer.material).
        internal Renderer owner;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        // Stand-in: a fresh white material, for scene code (Unity makes them from shaders).
        public Material() { colors["_Color"] = Color.white; }

        public Material(Material source)
        {
            m_Name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
    }

    public class Renderer : Component
    {
        Material m_Material;

        public bool enabled { get; set; } = true;

        // As in Unity, reading material gives this renderer its own copy the first time (a clone made by
        // Instantiate gets its own copy too), so changing it does not touch a shared material.
        public Material material
        {
            get
            {
                if (m_Material is null || !ReferenceEquals(m_Material.owner, this))
                {
                    m_Material = m_Material is null ? new Material() : new Material(m_Material);
                    m_Material.owner = this;
                }
                return m_Material;
            }
            set => m_Material = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object { }
    public class RenderTexture : Texture { }
    public sealed class Sprite : Object { }

    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
