/*
 * Singleton achievement panel that is found under "UI" or loaded from Resources. Before it opens,
 * it asks AchievementManager to refresh its state.
 */
using TalroDor.BallX;
using UnityEngine;

namespace TalroDor.BallX
{
public class Panel_Achievement : PanelCore {
	private static Panel_Achievement instance;
	public static Panel_Achievement GetInstance()
	{
		if(instance == null)
		{
			Transform tr = GameObject.Find("UI").transform.Find("Panel_Achievement");
			if(tr == null)
			{
				instance = GameObject.Instantiate<Panel_Achievement>(Resources.Load<Panel_Achievement>("panel/Panel_Achievement"));
			}
			else
			{
				instance = tr.GetComponent<Panel_Achievement>();
			}
		}
		return instance;
	}

	protected override void PrePareOpen()
	{
		AchievementManager.GetInstance ().UpdateState ();
	}
}
}
