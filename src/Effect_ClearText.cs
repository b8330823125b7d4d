/*
 * A singleton overlay that hides itself in Awake and is toggled by Show and Hide. Effect_Firework
 * shows it, then hides it after its delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect_ClearText : MonoBehaviour {
  #region Properties
    private static Effect_ClearText instance;
	#endregion
	#region Methods
	public static Effect_ClearText GetInstance() {
		return instance;
	}
	private void Awake () {
		instance = this;
		this.gameObject.SetActive(false);
	}
	public void Show () {
		this.gameObject.SetActive(true);
	}
	public void Hide () {
		this.gameObject.SetActive(false);
	}

	#endregion
}
