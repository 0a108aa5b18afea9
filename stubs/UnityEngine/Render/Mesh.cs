// Stand-in for UnityEngine's Mesh and MeshFilter (a blank quad: 4 vertices and their UVs).
namespace UnityEngine
{
    public class Mesh : Object
    {
        Vector2[] uvs = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };

        public Vector3[] vertices => new Vector3[uvs.Length];
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
    }

    public class MeshFilter : Component
    {
        Mesh m;

        public Mesh mesh => m ??= new Mesh();
    }
}
