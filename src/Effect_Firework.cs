/*
 * Shows the clear-text overlay and this effect together. After 6 real seconds it hides this
 * effect, and also the overlay unless GameManager reports a channel package.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect_Firework : MonoBehaviour {
    #region Properties
    private static Effect_Firework instance;

	#endregion
	#region Methods

	public static Effect_Firework GetInstance () {
		return instance;
	}

	private void Awake () {
        instance = this;
	}
	private void Start () {
		this.gameObject.SetActive(false);
	}

	void OnDisable () {
		StopAllCoroutines();
	}

	public void Show () {
		Effect_ClearText.GetInstance().Show(); 
		// The object is activated before StartCoroutine because a coroutine cannot start on an
		// inactive object. If the effect is disabled early, OnDisable stops the pending hide.
		this.gameObject.SetActive(true);
        StartCoroutine(Hide());
	}

	#endregion

	IEnumerator Hide () {
		yield return new WaitForSecondsRealtime(6);
        if(!TalroDor.BallX.GameManager.GetInstance().isChannelPackage) {

                Effect_ClearText.GetInstance().Hide();
           
           
        }
        this.gameObject.SetActive(false);
    }
}
