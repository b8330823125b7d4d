/*
 * Shows a pop-up that reports an item gain: Show enables the icon matching the item type, writes
 * the count, scales the panel in, and when that tween ends starts the Hide coroutine, which waits
 * and scales it back out. Both tweens and the wait use unscaled time, so the pop-up still plays
 * while Time.timeScale is zero. The light effect spins for as long as the panel is active.
 */
using TalroDor.BallX;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopItemEffect{
	public ItemType type;
	public GameObject icon;
}
public class Model_ShopEffect : MonoBehaviour {
	private static Model_ShopEffect instance;

	[SerializeField]
	private Text numTXT;
	[SerializeField]
	private Transform lightEffect;

	[SerializeField]
	private ShopItemEffect[] itemList;

	Tween tween;
	float rotation;
	/// <summary>
	/// Reuses an existing Panel_GetItemTip found under the "UI" object, and loads the prefab from
	/// Resources only when no such child exists.
	/// </summary>
	public static Model_ShopEffect GetInstance(){
		if(instance == null){
			Transform tr = GameObject.Find ("UI").transform.Find ("Panel_GetItemTip");
			if (tr == null) {
				instance = Instantiate<Model_ShopEffect> (Resources.Load<Model_ShopEffect> ("panel/Panel_GetItemTip"));
			} 
			else {
				instance = tr.GetComponent<Model_ShopEffect>();
			}
		}
		return instance;
	}
	void Awake(){
		instance = this;
	}

	public void Show(ItemType type,int num = 1)
	{
		// Every entry whose type equals the requested type is shown and all others are hidden, so
		// the icons from an earlier call are cleared.
		for (int i = itemList.Length - 1; i >= 0; i--) {
			itemList [i].icon.SetActive (itemList [i].type == type);
		}
		// Stops any pending scale tween and hide coroutine, so calling Show again during an
		// earlier pop-up starts over instead of hiding early.
		if (tween != null) {
			tween.Kill ();
		}
		tween = null;
		StopAllCoroutines ();

		rotation = 0;
		lightEffect.localRotation = Quaternion.Euler (0,0,0);

		this.transform.localScale = Vector3.zero;
		numTXT.text = "x" + (num);

		tween = this.transform.DOScale (1, 0.2f).SetEase (Ease.OutBack).SetUpdate (true).OnComplete (()=>{
			if(this.gameObject.activeSelf)
				StartCoroutine (Hide ());
		});

		this.gameObject.SetActive (true);

		this.transform.SetAsLastSibling ();
	}


	void OnDisable()
	{
		StopCoroutine ("Hide");	
	}
	IEnumerator Hide()
	{
		yield return new WaitForSecondsRealtime (0.8f);

		tween = this.transform.DOScale (0, 0.2f).SetEase (Ease.InBack).SetUpdate (true).OnComplete (()=>{
			tween = null;
			this.gameObject.SetActive (false);
		});

	}
	/// <summary>
	/// Adds one degree per frame, so the spin speed follows the frame rate.
	/// </summary>
	void Update()
	{
		rotation ++;
		lightEffect.localRotation =Quaternion.Euler (0,0, rotation);
	}
}
