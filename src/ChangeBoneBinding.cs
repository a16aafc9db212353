/*
 * When m_Execute is ticked, each bone of this object's SkinnedMeshRenderer is matched to a
 * same-named transform under m_NewArmature. The bind poses of m_NewMeshForBindPose are then copied
 * onto the renderer's shared mesh. ExecuteInEditMode lets Update poll the flag outside play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeBoneBinding : MonoBehaviour {

    [SerializeField]
    private Transform m_NewArmature;

    private SkinnedMeshRenderer m_Renderer;

    [SerializeField]
    private bool m_Execute;
    [SerializeField]
    private Mesh m_NewMeshForBindPose;

    // Use this for initialization
    void Start () {
        m_Renderer = GetComponent<SkinnedMeshRenderer>();
    }

    // Update is called once per frame
    void Update () {

        // Clearing the flag first makes each tick run the rebinding exactly once.
        if(m_Execute) {
            m_Execute = false;
            NewBinding();
        }

    }

    /// <summary>
    /// Needs Start to have found a SkinnedMeshRenderer and both serialized references to be
    /// assigned.
    /// </summary>
    void NewBinding() {
       Transform[] currentOldBoneTransformHierarchy = new Transform[m_Renderer.bones.Length];
        Transform[] newBoneTransformHierarchy = m_NewArmature.GetComponentsInChildren<Transform>();
        /*  write down the current bone hierarchy and rearrange it to match the new hierarchy’s order  */
        for(int i = 0; i < m_Renderer.bones.Length; i++) {
            // GetComponentsInChildren also returns m_NewArmature itself. When names repeat, the
            // last match wins, and a bone with no match stays null.
            for(int b = 0; b < newBoneTransformHierarchy.Length; b++) {
                if(m_Renderer.bones[i].name == newBoneTransformHierarchy[b].name) {
                    Debug.Log("OldOne:  " + m_Renderer.bones[i].name);
                    currentOldBoneTransformHierarchy[i] = newBoneTransformHierarchy[b];
                    Debug.Log("NewOne:  " + currentOldBoneTransformHierarchy[i].name);
                }
            }
        }


        Matrix4x4[] bindPoses = new Matrix4x4[m_Renderer.sharedMesh.bindposes.Length];
        for(int i = 0; i < bindPoses.Length; i++) {
            bindPoses[i] = Matrix4x4.identity;
        }

        m_Renderer.bones = currentOldBoneTransformHierarchy;

        /*  assign the bind poses of the new mesh to the shared mesh of this GameObject  */
        m_Renderer.sharedMesh.bindposes = m_NewMeshForBindPose.bindposes;
    }
}
