// Stand-in for UnityEngine's Renderer (plain: keeps its own material, nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material material => materials[0];
        public Material[] materials => mats ??= new[] { new Material() };
    }
}
