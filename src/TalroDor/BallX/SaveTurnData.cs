/*
 * Stores and restores an in-progress game in ObscuredPrefs as one string. The string holds game
 * counters, then the grid's own serialized map. Save writes to the turn key or the clear key,
 * depending on the name passed. Load reads the matching key back and reports through a callback
 * whether data was found. Every call to Save or Load also stores or applies a separate double-boss
 * counter.
 */
using UnityEngine;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TalroDor.BallX
{
	public class SaveTurnData
	{
		private static readonly string SaveTurnData_ID = "SaveTurnData_ID";
		private static readonly string SaveClearData_ID = "SaveClearData_ID";
		private static readonly string SaveBossWaveData_ID = "SaveBossWaveData_ID";
	    public SaveTurnData()
	    {
	    }

		public static void Save() { Save("SaveTurnData_ID"); }

		public static void Save(string name)
	    {
	        string txt = string.Empty;
	        LogicGame logic = LogicGame.GetInstance();
	        int turn = logic.turn;
			ObscuredInt ballNum = logic.mShootExtraBallNum;
	        int removeWarning = logic.removeWarning;
			ObscuredInt curScore = logic.currentScore;
	        int watchTimes = Model_Background.GetInstance().watchTimesGiveBall;
			int kill_Row3_times = logic.m_UseKill3RowTimes;

	        // The format is six values joined by '-', then '@', then whatever SaveMap returns.
	        // Load splits on these same separators.
	        txt += turn + "-" + ballNum + "-" + removeWarning + "-" + curScore + "-" + watchTimes + "-" + kill_Row3_times + "@";
	        Model_Grid grid = Model_Grid.instance;
	        txt += grid.SaveMap();
			// Any name other than the turn key's ID writes to the clear key, and Load picks its
			// key the same way.
			if (name == SaveTurnData_ID)
				ObscuredPrefs.SetString(SaveTurnData_ID, txt);
			else
				ObscuredPrefs.SetString(SaveClearData_ID, txt);
			ObscuredPrefs.SetInt (SaveBossWaveData_ID, LogicGame.GetInstance ().m_doubleBossTimes);
			ObscuredPrefs.Save ();
	    }

		public static void Clear(){
			Model_Background.GetInstance().ShowVideoBtn();
			PlayerPrefs.SetInt("Fist_show_watch",0);
			PlayerPrefs.Save();

			// Clear resets the boss counter to its default and empties only the turn key; the
			// clear key is left as is.
			ObscuredPrefs.SetInt (SaveBossWaveData_ID, (int)Utils.VAULE_BOSS_DOUBLE_TURN);
			ObscuredPrefs.SetString( SaveTurnData_ID, string.Empty);
			ObscuredPrefs.Save();
		}

		public static void Load(UnityAction<bool> hasData, string name)
	    {
	        string txt = string.Empty;
			if (name == SaveTurnData_ID)
				txt = ObscuredPrefs.GetString(SaveTurnData_ID);
			else
				txt = ObscuredPrefs.GetString(SaveClearData_ID);

			// When nothing is stored, this falls back to the same default that Clear writes.
			int doubleBossWave = ObscuredPrefs.GetInt(SaveBossWaveData_ID, (int)Utils.VAULE_BOSS_DOUBLE_TURN);
	        if (txt != string.Empty)
	        {
	            string[] array = (string.Empty + txt).Split('@');
	            LogicGame logic = LogicGame.GetInstance();
	            string[] logicInfo = array[0].Split('-');
	            logic.turn = int.Parse(logicInfo[0]);
				logic.mShootExtraBallNum = int.Parse(logicInfo[1]);
	            logic.removeWarning = int.Parse(logicInfo[2]);
				logic.currentScore = int.Parse(logicInfo[3]);
	            Model_Background.GetInstance().InitData(int.Parse(logicInfo[4]));
				// The sixth counter is optional; a string with only five fields sets it to 0.
				if (logicInfo.Length > 5) {
					logic.m_UseKill3RowTimes = int.Parse(logicInfo[5]);
				} else {
					logic.m_UseKill3RowTimes = 0;
				}

				Model_Grid grid = Model_Grid.instance;
	            // The part after '@' is split on '|' into rows for the grid to rebuild itself.
	            string[] rowInfo = array[1].Split('|');
	            grid.LoadMap(rowInfo);
				logic.m_doubleBossTimes = doubleBossWave;
				hasData (true);
	        }
			else
			{
				LogicGame.GetInstance ().m_doubleBossTimes = doubleBossWave;
				hasData (false);
			}
	    }

	}
}
