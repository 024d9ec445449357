// Stand-in for the Unity engine's meshes, renderers and gizmos: Mesh, MeshFilter, MeshRenderer and Gizmos, which
// write what they draw to the console.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public int subMeshCount => 1;

        public void GetVertices(List<Vector3> vertices) => vertices.AddRange(this.vertices);

        public void GetTriangles(List<int> triangles, int submesh) => triangles.AddRange(this.triangles);
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmo line {from} -> {to} {color}");
    }
}
