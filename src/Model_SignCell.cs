/*
 * Draws one sign-in cell. UpdateState tints the background by sign type, shows the reward icon and
 * count, and shows the check mark only on the current day's cell once it has been signed. The miss
 * marker is hidden in every case.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SignEffectColor{
	public Color color;
	public SignType type = SignType.current;
}

public class Model_SignCell : MonoBehaviour {
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Text numTXT;

	[SerializeField]
	private SignEffectColor[] EffectColorList;
	[SerializeField]
	private ShopItemEffect[] signContentList;

	[SerializeField]
	private GameObject check;
	[SerializeField]
	private GameObject miss;

	void Start () {
		
	}
	
	public void UpdateState(SignType signType,ItemType itemType,int itemNum,bool hasSigned)
	{
		// Scans from the end and stops at the first match, so the last matching entry wins. With
		// no match the background keeps its current color.
		for (int i = EffectColorList.Length - 1; i >= 0; i--) {
			if (EffectColorList [i].type == signType) {
				bgImage.color = EffectColorList [i].color;
				break;
			}
		}
		for (int i = signContentList.Length - 1; i >= 0; i--) {
			signContentList[i].icon.gameObject.SetActive (itemType == signContentList[i].type);
		}
		numTXT.text = "x" + itemNum;

		if (signType == SignType.current) {
			check.SetActive (hasSigned);
			miss.SetActive (false);
		} else {
			check.SetActive (false);
			miss.SetActive (false);
		}
	}
}
