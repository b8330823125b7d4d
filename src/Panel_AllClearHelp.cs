/*
 * Help panel whose title is cleared and whose two descriptions are localized on awake.
 * GameManager.isShowVideo is set to true when the panel prepares to open and back to false when it
 * closes, so the flag holds only while the panel is shown.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

public class Panel_AllClearHelp : PanelCore
{
	private static Panel_AllClearHelp instance;

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text descA;
    [SerializeField]
    private Text descB;
    public static Panel_AllClearHelp GetInstance()
	{
		if(instance == null)
		{
            
            // Logs true when the prefab cannot be loaded from Resources.
            Debug.Log((Resources.Load<Panel_AllClearHelp>("panel/Panel_AllClearHelp")==null));
			instance = GameObject.Instantiate<Panel_AllClearHelp>(Resources.Load<Panel_AllClearHelp>("panel/Panel_AllClearHelp"));
		}

		return instance;
	}
	protected override void OnAwake()
	{
        title.text = string.Empty;

        LanguageMananger.Get(descA, "ALL CLEAR DESC A");
        LanguageMananger.Get(descB, "ALL CLEAR DESC B");
    }
    protected override void PrePareOpen()
	{
        GameManager.GetInstance().isShowVideo = true;
    }
    protected override void OnClose()
    {
        GameManager.GetInstance().isShowVideo = false;
    }

}
