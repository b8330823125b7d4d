/*
 * Plays a one-shot frame animation over a grid cell. Show moves this object to the cell's anchored
 * position, draws it on top and enables it. Enabling it makes OnEnable start RunEffect, which
 * swaps sprites and then disables the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;

public class Effect_Bomb : MonoBehaviour {
    #region Properties
    private static Effect_Bomb instance;
    
    [SerializeField]
    private Image container;

    [SerializeField]
    private Sprite[] effectList;

    private RectTransform rectTrans;

	#endregion
	#region Methods
	public static Effect_Bomb GetInstance() {
		return instance;
	}

	void Awake () {
        rectTrans = transform as RectTransform;
        instance = this;
		this.gameObject.SetActive(false);
	}

	void OnEnable () {
		// effectList needs at least one sprite, or this index throws when the object is enabled.
		container.sprite = effectList[0];
		StartCoroutine(RunEffect());
	}

	IEnumerator RunEffect () {
		int count = 0;
		// Each frame lasts 0.025 real seconds whatever the time scale, so 8 sprites take about 0.2
		// s.
		while(count <= effectList.Length - 1) {
			container.sprite = effectList[count];
			count++;
			yield return new WaitForSecondsRealtime(0.025f);
		}
		this.gameObject.SetActive(false);
	}

	public void Show (RectTransform cell) {
        rectTrans.anchoredPosition = new Vector2(cell.anchoredPosition.x, cell.anchoredPosition.y);
        rectTrans.SetAsLastSibling();
        this.gameObject.SetActive(true);
    }

    #endregion
}
