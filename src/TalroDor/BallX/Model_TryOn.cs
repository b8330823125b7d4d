/*
 * Try-on button that slides out from the shop button and counts down. Show scales it in, raises
 * it, then starts a five-second countdown during which a click is accepted. A click, or the end of
 * the countdown, calls Hide, which runs only once for each Show and reverses the motion before
 * deactivating the object. All timing is unscaled, so it runs while the game is paused. hasTryOn
 * records whether the offer was taken during the current showing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using TalroDor.BallX;

namespace TalroDor.BallX
{
public class Model_TryOn : MonoBehaviour {
	public static Model_TryOn instance;
	[SerializeField]
	private GameObject[] cellList;
	[SerializeField]
	private Text countText;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private Image btn;
	/// <summary>
	/// Anti-cheat obscured types keep these values encoded in memory.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt countDown;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool hasTryOn = false;

	void Awake () {
		instance = this;
		for (int i = 0; i < this.cellList.Length; i++) {
			this.cellList [i].SetActive (false);
		}
		hasTryOn = false;
		this.animator.enabled = false;
		// Starts hidden, so Show is what brings it up.
		this.gameObject.SetActive (false);
	}
		
	bool hide = false;
	public bool click = false;
	public void Show()
	{
		this.hasTryOn = false;
		this.animator.enabled = false;
		hide = false;
		click = false;
		countDown = 5;
		this.transform.position = Model_Background.GetInstance ().shopBtnPosition;
		corePositionY = this.transform.position.y;

		this.transform.localScale = Vector3.zero;
		LanguageMananger.Get (countText, "TRY ON");
		this.transform.DOScale(1,0.5f).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(()=>{

			// The rise scales with screen width through integer division. For example, a width of
			// 1080 gives 250 * 1080 / 720 = 375 units.
			this.transform.DOMoveY(corePositionY+250*Screen.width/720,0.5f).SetUpdate(true).OnComplete(()=>{
				RunOutCount();
			});

		});
		CheckShowCell ();
		this.gameObject.SetActive (true);
	}
	void CheckShowCell()
	{
		for (int i = 0; i < this.cellList.Length; i++) {
			// Only the cell at index tryClothID - 1 is shown. A tryClothID of 0 shows none.
			this.cellList [i].SetActive (i == (int)Utils.tryClothID - 1);
		}
	}
	void RunOutCount()
	{
		this.animator.enabled = true;
		click = true;
		StartCoroutine ("CountDown");
	}
	/// <summary>
	/// Shows 5, 4, 3, 2 and 1, each for one real-time second. After the fifth second clicks are
	/// refused and the button hides.
	/// </summary>
	IEnumerator CountDown()
	{
		countText.text = LanguageMananger.GetInstance().GetString("TRY ON")+"("+countDown+")";
		yield return new WaitForSecondsRealtime (1);
		countDown--;
		countText.text = LanguageMananger.GetInstance().GetString("TRY ON")+"("+countDown+")";
		yield return new WaitForSecondsRealtime (1);
		countDown--;
		countText.text = LanguageMananger.GetInstance().GetString("TRY ON")+"("+countDown+")";
		yield return new WaitForSecondsRealtime (1);
		countDown--;
		countText.text = LanguageMananger.GetInstance().GetString("TRY ON")+"("+countDown+")";
		yield return new WaitForSecondsRealtime (1);
		countDown--;
		countText.text = LanguageMananger.GetInstance().GetString("TRY ON")+"("+countDown+")";
		yield return new WaitForSecondsRealtime (1);
		click = false;
		this.Hide ();

	}
	public void Hide()
	{
		if (hide)
			return;
		hide = true;
		// Stopped by name, which works because RunOutCount starts the coroutine by the same name.
		StopCoroutine ("CountDown");
		LanguageMananger.Get (countText, "TRY ON");
		// Full scale is set before the return move, so a Hide that interrupts the scale-in still
		// shrinks from full size.
		this.transform.localScale = Vector3.one;
		this.animator.enabled = false;
		this.transform.DOMoveY(corePositionY,0.5f).SetUpdate(true).OnComplete(()=>{
			this.transform.DOScale(0,0.5f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(()=>{
				this.gameObject.SetActive (false);
			});
		});
	}
	void Start()
	{
		ActiveButton (btn).click = TryOn;
		// In a channel package the button appears at once, at full size and in the raised
		// position, without the Show animation.
		if (GameManager.GetInstance ().isChannelPackage) {
			this.gameObject.SetActive (true);
			this.transform.localScale = Vector3.one;
			this.transform.position = new Vector3 (this.transform.position.x, corePositionY + 250 * Screen.width / 720, 0);
		}
	}
	float corePositionY;
	void TryOn(MyButton myBtn)
	{
		// Clicks only count while click is true, which is from the end of the rise until the
		// countdown ends or a try-on happens.
		if (!instance.click) {
			return;
		}
		if (GameManager.GetInstance ().isShowAchievement) {
			AchievementManager.GetInstance ().Add (AchievementType._tryNums,0);
		}
		this.hasTryOn = true;
		click = false;
		this.Hide ();
		ItemManager.instance.UpdateEquipItemTryOn ();
	}
	protected MyButton ActiveButton(Image image , AudioClip sound = null){
		MyButton btn = image.GetComponent<MyButton>();
		if(btn == null)
		{
			btn = image.gameObject.AddComponent<MyButton>();
		}
		if(sound != null)
			btn.mClickSound = sound;
		return btn;
	}
}
}
