/*
 * Draws a wireframe in the Scene view of the mesh from this object's MeshFilter, or else its
 * MeshCollider, with optional short axis lines at each triangle's centre. ExecuteAlways lets it
 * run in edit mode. drawOnlyWhenSelected decides which of the two gizmo callbacks draws, so
 * exactly one of them does. The vertex and triangle lists are static, shared by all instances, and
 * cleared before each fill.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteAlways]
public class MeshGizmoDrawer : MonoBehaviour
{
    [Header("Gizmo")]
    [SerializeField] private bool drawOnlyWhenSelected = true;
    [SerializeField] private Color lineColor = new Color(0.2f, 0.9f, 1f, 0.8f);

    [Header("Source")]
    [SerializeField] private MeshFilter meshFilter;
    [SerializeField] private MeshCollider meshCollider;
    [SerializeField] private bool drawFaceAxes = true;
    [SerializeField] private float axisLength = 0.15f;
    [SerializeField] private Color xAxisColor = new Color(1f, 0.2f, 0.2f, 0.9f);
    [SerializeField] private Color yAxisColor = new Color(0.2f, 1f, 0.2f, 0.9f);
    [SerializeField] private Color zAxisColor = new Color(0.2f, 0.6f, 1f, 0.9f);

    // Reused buffers to reduce GC allocation.
    private static readonly List<Vector3> Vertices = new List<Vector3>(1024);
    /// <summary>
    /// Shared by every instance; each draw clears both lists first, so no data carries over between
    /// objects.
    /// </summary>
    private static readonly List<int> Triangles = new List<int>(2048);

    private void OnDrawGizmos()
    {
        if (drawOnlyWhenSelected)
            return;

        DrawMeshGizmos();
    }

    private void OnDrawGizmosSelected()
    {
        if (!drawOnlyWhenSelected)
            return;

        DrawMeshGizmos();
    }

    private void DrawMeshGizmos()
    {
        Mesh mesh = GetMesh();
        if (mesh == null)
            return;

        Vertices.Clear();
        mesh.GetVertices(Vertices);

        Gizmos.color = lineColor;
        int subMeshCount = mesh.subMeshCount;
        for (int subMeshIndex = 0; subMeshIndex < subMeshCount; subMeshIndex++)
        {
            Triangles.Clear();
            // Indices for one submesh, pointing into Vertices, which holds the whole mesh.
            mesh.GetTriangles(Triangles, subMeshIndex);

            // i + 2 < Count skips a trailing partial triple.
            for (int i = 0; i + 2 < Triangles.Count; i += 3)
            {
                // TransformPoint moves local vertices to world space, scale and rotation included.
                Vector3 p0 = transform.TransformPoint(Vertices[Triangles[i]]);
                Vector3 p1 = transform.TransformPoint(Vertices[Triangles[i + 1]]);
                Vector3 p2 = transform.TransformPoint(Vertices[Triangles[i + 2]]);

                // Draw three edges of each triangle.
                Gizmos.DrawLine(p0, p1);
                Gizmos.DrawLine(p1, p2);
                Gizmos.DrawLine(p2, p0);

                if (drawFaceAxes)
                {
                    Vector3 center = (p0 + p1 + p2) / 3f;
                    Vector3 axisX = (p1 - p0).normalized;
                    // The normal comes from the cross product of two edges, so winding order sets
                    // its direction; axisY is perpendicular to both axisX and the normal.
                    Vector3 axisZ = Vector3.Cross(p1 - p0, p2 - p0).normalized;
                    Vector3 axisY = Vector3.Cross(axisX, axisZ).normalized;

                    // Degenerate triangles, with collinear or repeated points, give a near-zero
                    // normal, which Unity's normalized turns into zero; their axes are skipped,
                    // but their edges are already drawn in lineColor.
                    if (axisZ.sqrMagnitude < 0.000001f)
                        continue;

                    Gizmos.color = xAxisColor;
                    Gizmos.DrawLine(center - (axisX * axisLength), center + (axisX * axisLength));

                    Gizmos.color = yAxisColor;
                    // yAxisColor marks the normal and zAxisColor the in-plane axisY.
                    Gizmos.DrawLine(center - (axisZ * axisLength), center + (axisZ * axisLength));

                    Gizmos.color = zAxisColor;
                    Gizmos.DrawLine(center - (axisY * axisLength), center + (axisY * axisLength));

                    // Restores the edge colour for the next triangle.
                    Gizmos.color = lineColor;
                }
            }
        }
    }

    /// <summary>
    /// Found components are stored in the serialized fields, and the filter's mesh takes priority.
    /// sharedMesh is read so no per-object mesh copy is made.
    /// </summary>
    private Mesh GetMesh()
    {
        if (meshFilter == null)
            meshFilter = GetComponent<MeshFilter>();

        if (meshCollider == null)
            meshCollider = GetComponent<MeshCollider>();

        if (meshFilter != null && meshFilter.sharedMesh != null)
            return meshFilter.sharedMesh;

        if (meshCollider != null && meshCollider.sharedMesh != null)
            return meshCollider.sharedMesh;

        return null;
    }
}
