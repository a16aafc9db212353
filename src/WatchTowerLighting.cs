/*
 * Feeds m_Transform's world position to this object's material every frame, in the editor too, as
 * _Position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WatchTowerLighting : MonoBehaviour {
    [SerializeField] private Transform m_Transform;    

    private Material m_Material;
	
	void Start () {
        Renderer rend = GetComponent<Renderer>();
        m_Material = Application.isPlaying ? rend.material : rend.sharedMaterial;
	}
	
	void Update () {
        // The fourth component is always 1.
        m_Material.SetVector("_Position", new Vector4(m_Transform.position.x, m_Transform.position.y, m_Transform.position.z,1f));

    }
}
