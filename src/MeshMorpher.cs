/*
 * Builds a morph from child objects named V0, V1 and so on. Start copies V0 as the visible object,
 * keeps every child's mesh as a target and destroys the children, and Update then blends the
 * copy's vertices between targets over time.
 */
using UnityEngine;

public class MeshMorpher : MonoBehaviour
{
    public GameObject _morphingObj;
    protected Mesh[] _targetMeshes;
    protected int _currentState;
    protected int _targetState;

    private void Start() {  
        // Counted before the copy of V0 is parented here, so the copy is not taken as a target.
        int childCount = transform.childCount;
        this._targetMeshes = new Mesh[childCount];
        for (int index = 0; index < childCount; ++index) {
            GameObject child = transform.FindChild ("V" + index).gameObject;
            if (index == 0) {
                _morphingObj = (GameObject) Object.Instantiate (child, transform.position, child.transform.rotation);
                _morphingObj.transform.parent = transform;
                // The copy takes this object's scale, whatever local scale V0 had.
                _morphingObj.transform.localScale = Vector3.one;
            }
            this._targetMeshes [index] = child.GetComponent<MeshFilter>().mesh;
            Object.Destroy (child);
        }
        this._targetState = 1;
    }

    private void Update() {
        // Morphs V0 to V1 over the level's first 2.5 s, then V1 to V2 over the next 2.5 s. At 3.75 s
        // the blend is V1 to V2 at 0.5. At least three children are needed.
        if (Time.timeSinceLevelLoad > 5.0) {
            enabled = false;
        } else if (Time.timeSinceLevelLoad > 2.5) {
            LerpMesh (_targetMeshes [1], _targetMeshes [2], (Time.timeSinceLevelLoad - 2.5f) / 2.5f);
        } else {
            LerpMesh (_targetMeshes [0], _targetMeshes [1], Time.timeSinceLevelLoad / 2.5f);
        }
    }

    protected void LerpMesh(Mesh first, Mesh second, float value)
    {
        Mesh mesh = this._morphingObj.GetComponent<MeshFilter>().mesh;
        // Only vertices present in both meshes are blended, and any later vertices of the morphing
        // mesh keep their old positions; with value 0.5 each vertex lands midway between the two
        // targets.
        int sharedCount = Mathf.Min(first.vertexCount, second.vertexCount);
        Vector3[] vertices = mesh.vertices;
        for (int index = 0; index < sharedCount; ++index)
            vertices[index] = Vector3.Lerp(first.vertices[index], second.vertices[index], value);
        mesh.vertices = vertices;
        // Normals are recalculated so lighting follows the moved vertices.
        mesh.RecalculateNormals();
    }
}
