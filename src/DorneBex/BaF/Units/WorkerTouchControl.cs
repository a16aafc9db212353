/*
 * Adapts the shared touch control to worker bees. It responds on the WorkerBee layer with a
 * green-cyan marker and turns controls off on every update while the bee is caged. It stops the
 * bee while the player is targeting and restarts it afterwards, and keeps the marker visible
 * whenever the skin manager reports the bee as marked.
 */
using UnityEngine;

using DorneBex.BaF.Game;
using DorneBex.BaF.Audio;
using DorneBex.BaF.Hex;


namespace DorneBex.BaF.Units{
public class WorkerTouchControl : TouchControlBase {
	protected WorkerBeeSkinManager m_SkinManager;

	protected override void OnEnabled(){
		m_SkinManager = GetComponent<WorkerBeeSkinManager>();
		base.OnEnabled();
		m_Unit = GetComponent<MobileUnit>();
		
		SetActivationLayer("WorkerBee");
		SetMarkerColor(new Color(0, 1f, 0.7098039f, 1));
	}

	protected override void OnUpdated()
	{
		m_ControlsEnabled = !(m_Unit as WorkerBee).isCaged;
		
		base.OnUpdated();
	}	

	protected override void StartTargeting(){
		base.StartTargeting();
				
		m_Unit.movementController.StopMovement();
	}

	protected override void EndTargeting(){
		base.EndTargeting();
		
	
		m_Unit.movementController.StartMovement();
	}

	protected override void UpdateTargeting()
	{
		base.UpdateTargeting ();

	}
	
    protected override void ShowMarker(bool in_Value)
    {
    	base.ShowMarker(in_Value || m_SkinManager.isMarked); 
    }

	public void ActivateMarker()
	{
		ShowMarker(true);
	}
	
}
}
