/*
 * Shows a confirm-to-quit popup that freezes the rest of the scene while it is open. When
 * component references are gathered, it records every active GameObject under the popup. It then
 * pauses or disables particles, behaviours, animators, clickable objects and colliders that are
 * running and not on those objects, and keeps arrays of what it touched. Yes quits the
 * application. No hides the popup, and when the hide animation finishes those arrays are used to
 * resume the same objects before the callback receives 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Quarotor.Common.GUI;

public class AppEndPopup : BasePopup {

	/// <summary>
	/// Looked up by path under this popup's transform on first access and then cached; renaming
	/// imgPanelBack or the button objects in the prefab breaks the lookup.
	/// </summary>
	private UGUIMenuButton btnYes;
	public UGUIMenuButton BtnYes {
		get {
			if (btnYes == null) {
				btnYes = transform.FindChild("imgPanelBack/btnYes").GetComponent<UGUIMenuButton>();
			}
			return btnYes;
		}
	}
	private UGUIMenuButton btnNo;
	public UGUIMenuButton BtnNo {
		get {
			if (btnNo == null) {
				btnNo = transform.FindChild("imgPanelBack/btnNo").GetComponent<UGUIMenuButton>();
			}
			return btnNo;
		}
	}

	/// <summary>
	/// Every active GameObject in this popup's hierarchy, itself included; the filters in
	/// StopAllGameObject use it to leave the popup's own parts running, so it must be filled first.
	/// </summary>
	GameObject[] selfChildGameObjects;

	/// <summary>
	/// Records of exactly what StopAllGameObject turned off, so ReStartGameObjects restores only
	/// those and leaves objects that were already off as they were.
	/// </summary>
	MonoBehaviour[] stopBehaviors,stopOutBehaviors;
	ParticleSystem[] stopParticles;
	Animator[] stopAnimators;
	ClickableObj[] stopClickableObj;
	Collider[] stopCollider;
    
	protected override void GetComponentInsts() {
		base.GetComponentInsts();

		Transform[] GetChildTransforms = transform.GetComponentsInChildren<Transform>();
		selfChildGameObjects = new GameObject[GetChildTransforms.Length];

		for(int i = 0;i < GetChildTransforms.Length;++i)
			selfChildGameObjects[i] = GetChildTransforms[i].gameObject;

		// Freezing runs here, right after the child list is built, because every filter below
		// compares against that list.
		StopAllGameObject();
	}

	public void Show(PopupActCallBack callBack) {
		base.Show(callBack);
	}

	// Update is called once per frame
	void Update() {
		// While the screen is locked, neither button is checked.
		if (isLockScreen == true) {
			return;
		}

		if (BtnYes.ClickAction()) {
			Application.Quit();
			return;
		}
		if (BtnNo.ClickAction()) {
			isLockScreen = false;
			BtnYes.IsUsed = true;
			BtnNo.IsUsed = true;
			Hide();
			return;
		}
	}
	/// <summary>
	/// The frozen scene is resumed before the callback runs, so the caller sees everything active
	/// again; the callback always receives 0.
	/// </summary>
	public override void FinishHideAnimation() {
		ReStartGameObjects();

		if (PopUpActCallBack != null) {
			PopUpActCallBack(0);
		}
	}


	public virtual void StopAllGameObject()
	{
		// Only particle systems that are currently playing are paused, so systems that were
		// already stopped are not started later by ReStartGameObjects.
		stopParticles = Array.FindAll(FindObjectsOfType<ParticleSystem> () , ( ParticleSystem obj) => {
			return (obj.isPlaying == true) && (obj != this) && Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
				return gameObject == obj.gameObject;
			}) < 0;
		}
		);

		foreach (var particle in stopParticles) {
			particle.Pause();
		}

		stopBehaviors = Array.FindAll(GetComponentsInChildren<MonoBehaviour>(), (MonoBehaviour obj) => {
			return (obj.enabled == true) 
				&& (obj != this) 
				&& Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
					return gameObject == obj.gameObject;
				}) < 0;
		});
		foreach(var behav in stopBehaviors)
		{
			behav.enabled = false;
		}

		stopOutBehaviors = Array.FindAll(Camera.main.transform.GetComponentsInChildren<MonoBehaviour>(), (MonoBehaviour obj) => {
			return (obj.enabled == true) 
				&& (obj != this) 
				&& Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
					return gameObject == obj.gameObject;
				}) < 0;
		});
		foreach(var behav in stopOutBehaviors)
		{
			behav.enabled = false;
		}

		stopAnimators = Array.FindAll(FindObjectsOfType<Animator>(), (Animator obj) => {
			return (obj.enabled == true) 
				&& (obj != this) 
				&& Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
					return gameObject == obj.gameObject;
				}) < 0;
		});
		foreach(var behav in stopAnimators)
		{
			behav.enabled = false;
		}

		stopClickableObj = Array.FindAll(FindObjectsOfType<ClickableObj>(), (ClickableObj obj) => {
			return (obj.enabled == true) 
				&& (obj != this) 
				&& Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
					return gameObject == obj.gameObject;
				}) < 0;
		});

		// Clickable objects are locked through SetLock rather than disabled, and
		// ReStartGameObjects unlocks the same list.
		foreach(var behav in stopClickableObj)
		{
			behav.SetLock(true);
		}
		// Enabled colliders outside the popup are switched off, so nothing else in the scene can
		// be hit while it is shown.
		stopCollider = Array.FindAll(FindObjectsOfType<Collider>(), (Collider obj) => {
			return obj.enabled == true
				&& (obj != this) 
				&& Array.FindIndex(selfChildGameObjects, ( GameObject gameObject ) => {
					return gameObject == obj.gameObject;
				}) < 0;
		});
		foreach(var collider in stopCollider)
		{
			collider.enabled = false;
		}
	}


	public void ReStartGameObjects()
	{
		// The null checks skip objects destroyed while the popup was open, since Unity treats
		// destroyed objects as equal to null. The arrays must already have been filled by
		// StopAllGameObject, or iterating them throws.
		foreach (var particle in stopParticles)
		{
			if(particle != null)
				particle.Play();
		}

		foreach(var behav in stopBehaviors)
		{
			if(behav != null)
				behav.enabled = true;
		}

		foreach(var behav in stopOutBehaviors)
		{
			if(behav != null)
				behav.enabled = true;
		}

		foreach(var behav in stopAnimators)
		{
			if(behav != null)
				behav.enabled = true;
		}

		foreach(var behav in stopClickableObj)
		{
			if(behav != null)
				behav.SetLock(false);
		}

		foreach(var collider in stopCollider)
		{
			if(collider != null)
				collider.enabled = true;
		}
	}

}
