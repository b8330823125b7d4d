/*
 * Shows one achievement's progress and reward state, read from a 1-based slot in
 * Utils.achievementList. On enable the cell asks AchievementManager for the current count and
 * writes it as a percentage. UpdateState then shows exactly one of three widgets: the progress
 * bar, the claim button for "finish", or the claimed mark for "receive". Claiming stores "receive"
 * and plays the reward pop-up.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
/// <summary>
/// Reward paid and the achievement type and count that earn it.
/// </summary>
[System.Serializable]
public class Reward{
	public RewardType _rewardType;
	public int _rewardNumber;
	public AchievementType _achievementType;
	public int _achievementNums;
}
public class Model_AchievementCell : MonoBehaviour
{
	[SerializeField]
	private Image _percentage;
	[SerializeField]
	private Image _receive;
	[SerializeField]
	private Image _received;
	[SerializeField]
	private Text _percentageText;
	[SerializeField]
	private Text _receiveText;
	[SerializeField]
	private Text _receivedText;
	[SerializeField]
	private Text _desc;

	public bool isHide;
	public int Open;
	public bool isFinish;
	[SerializeField]
	private int _index;
	public Reward _reward;
	public float _current;
	void Awake()
	{
		ActiveButton (_receive).click = this.receiveReward;
	}
	public void Finish()
	{
		isHide = true;
		Utils.ChangeAchievementState (_index, "finish");
		this.UpdateState ();
	}
	void OnEnable(){
		if (AchievementManager.GetInstance () == null) {
			return;
		}
		_current = AchievementManager.GetInstance().Check (_reward._achievementType);
		// _current is a float, so the division is not truncated. For example, 3 out of 4 gives
		// 0.75 * 100, which shows as "75%".
		_percentageText.text = (_current/ _reward._achievementNums* 100) + "%";
		if (isHide) {
			_desc.text = "??????";
		} else {
			_desc.text = "成就内容";
		}

		UpdateState ();
	}
	// 领取奖励
	void receiveReward(MyButton my){
		Utils.ChangeAchievementState (_index, "receive");
		UpdateState ();
		// Only Bomb and Diamond rewards play a pop-up. Other reward types update the state without
		// any effect.
		switch(_reward._rewardType)
		{
		case RewardType.Bomb:
			Model_ShopEffect.GetInstance().Show(ItemType.bomb,_reward._rewardNumber);
			break;
		case RewardType.Diamond:
			Model_ShopEffect.GetInstance().Show(ItemType.diamond,_reward._rewardNumber);
			break;
		}
	}
	private string _achievementState;
	public void UpdateState()
	{
		// All three widgets are hidden first, so if the list is missing or the index is out of
		// range, none of them is shown.
		_percentage.gameObject.SetActive (false);
		_receive.gameObject.SetActive (false);
		_received.gameObject.SetActive (false);
		if (Utils.achievementList == null) {
			return;
		}
		if (_index > Utils.achievementList.Length) {
			return;
		}

		_achievementState = (string)Utils.achievementList [_index-1];
		switch(_achievementState){
		case "finish":
			_receive.gameObject.SetActive (true);
			break;
		case "receive":
			_received.gameObject.SetActive (true);
			break;
		// Any state other than "finish" or "receive", including an empty one, counts as still in
		// progress.
		default:// empty
			_percentage.gameObject.SetActive (true);
			break;
		}
	}
	protected MyButton ActiveButton(Image image){
		MyButton btn = image.GetComponent<MyButton>();
		if(btn == null)
		{
			btn = image.gameObject.AddComponent<MyButton>();
		}
		return btn;
	}
}
}
