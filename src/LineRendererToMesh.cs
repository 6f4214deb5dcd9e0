/*
 * Gives a LineRenderer a matching mesh collider: Awake finds or adds the parts and creates one
 * reusable mesh, and each BakeMesh call rebuilds that mesh from the line's current shape as the
 * main camera sees it and assigns it to the collider.
 */
using UnityEngine;

public class LineRendererToMesh : MonoBehaviour {
    public LineRenderer lineRenderer;
    public MeshCollider meshCollider;
    private Mesh mesh;

    void Awake() {
        if (lineRenderer == null) {
            lineRenderer = GetComponent<LineRenderer>();
        }
        if (meshCollider == null) {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        mesh = new Mesh();
    }

    public void BakeMesh() {
        lineRenderer.BakeMesh(mesh, Camera.main, true); // 根据lineRenderer创建Mesh
        meshCollider.sharedMesh = mesh;
    }

}
