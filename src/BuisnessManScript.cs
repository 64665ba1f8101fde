/*
 * Drives a flying character that descends toward MainScript.gPoint once Call enables movement. Its
 * button opens the selling panel found under the main canvas.
 */
using Object = UnityEngine.Object;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuisnessManScript : Person
{
	public Button openPanelBtn;

	void Start()
	{
		start = transform.position;
		// Uses the assigned Animator if there is one, otherwise the first one found in the
		// children.
		if(!anim)
		{
			anim = GetComponentInChildren<Animator>();
		}
		// The search includes inactive objects, so a hidden panel is still found; if none is found
		// an error is logged and setup carries on.
		SellingPanelScript sellingPanel = main.canvas.gameObject.GetComponentInChildren<SellingPanelScript>(true);
		if (sellingPanel == null)
		{
			Debug.LogError("cant find sellingPanelScript");
		}
		SetSellingPanel(sellingPanel);
		anim.SetBool("Fly", true);
		target = MainScript.gPoint;
	}

	public void Call()
	{
		canMove = true;
	}

	// Sent away after a sale: he comes again only when called.
	public void Dismiss()
	{
		canMove = false;
	}

	public void SetSellingPanel(SellingPanelScript sellingPanelScript)
	{
		// Clearing first means repeated calls leave exactly one handler on the button.
		openPanelBtn.onClick.RemoveAllListeners();
		openPanelBtn.onClick.AddListener(delegate {
			sellingPanelScript.Activate();
		});
	}

	void Update()
	{
		if(canMove)
		{
			// Moves only while above the target. Lerp covers moveSpeed * deltaTime of the
			// remaining gap each frame, for example 3.2% at speed 2 and 0.016 s, so the descent
			// slows as it nears the target.
			if(transform.position.y > target.position.y)
			{
				transform.position = Vector3.Lerp(transform.position, target.position, moveSpeed * Time.deltaTime);
			}
		}
	}
}
