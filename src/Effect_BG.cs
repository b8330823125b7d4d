/*
 * Keeps a static reference to the most recently awakened instance, which GetInstance returns.
 */
using UnityEngine;

public class Effect_BG : MonoBehaviour {
    #region Properties
    private static Effect_BG instance;
	#endregion
	#region Methods
	public static Effect_BG GetInstance() {
		return instance;

	}
	private void Awake () {
        instance = this;
	}

    #endregion
}
