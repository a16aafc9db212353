/*
 * Keeps one scene-wide mesh baker that queues additions and removals of environment objects and
 * applies them in LateUpdate. Apply therefore runs at most once per frame, however many Bake or
 * Delete calls came in that frame.
 */
using UnityEngine;
using DigitalOpus.MB.Core;

namespace DorneBex.BaF.Hex
{
public class EnvironmentMeshBaker : MonoBehaviour 
{
	[SerializeField] MB3_MultiMeshBaker m_baker;

	static EnvironmentMeshBaker g_Instance = null;
	public static EnvironmentMeshBaker Instance()
	{
		return g_Instance;
	}
	
	bool m_NeedUpdate;

	void Awake()
	{
		// A later instance leaves the first one registered and does not replace it.
		if(g_Instance != null)
			return;

    	g_Instance = this;
	}

	void LateUpdate()
	{
		if(m_NeedUpdate)
		{
			m_NeedUpdate = false;
			m_baker.Apply();	
		}
	}

    public void Bake(GameObject in_GameObject)
    {
		m_NeedUpdate = true;
        m_baker.AddDeleteGameObjects(new GameObject[1] {in_GameObject}, null, true);
    }
	
    public void Bake(GameObject[] in_GameObjects)
    {
		m_NeedUpdate = true;
        m_baker.AddDeleteGameObjects(in_GameObjects, null, true);   
	}

	public void Delete(GameObject in_GameObject)
	{
		m_NeedUpdate = true;
        m_baker.AddDeleteGameObjects(null, new GameObject[1] {in_GameObject}, true);
	}

	public void Delete(GameObject[] in_GameObjects)
	{
		m_NeedUpdate = true;
        m_baker.AddDeleteGameObjects(null, in_GameObjects, true);
	}


	public void UpdateMeshBaker(GameObject in_GameObject)
	{
        m_NeedUpdate = true;
        // Passing the same object in both the add and delete arrays queues it to be re-baked with
        // its current state.
        m_baker.AddDeleteGameObjects(new GameObject[1] {in_GameObject}, new GameObject[1] {in_GameObject}, true);
	}
}
}
