/*
 * Persists boss state as text under one ObscuredPrefs key and rebuilds it through LogicBoss. Save
 * writes each boss as id#life#column#row#x#y, with records joined by '|'. Load clears the current
 * boss list, splits the same format and calls CreateBoss per record. Load does nothing when bosses
 * are disabled, and an empty stored string means no bosses.
 */
using TalroDor.BallX;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class SaveBossData
{
    private static SaveBossData instance;
    private LogicBoss logicBoss;

    private Model_Grid grid;

    /// <summary>
    /// Plain-class singleton created on first use; Load and Save look up LogicBoss lazily.
    /// </summary>
    public static SaveBossData GetInstance()
    {
        if (instance == null)
        {
            instance = new SaveBossData();
        }
        return instance;
    }


    private readonly string SaveDataID = "SaveDataID_BOSS";

    // 读取数据
    public void Load()
    {
        if (!GameManager.GetInstance().isUseBoss)
        {
            return;
        }
        if (logicBoss == null)
        {
            logicBoss = LogicBoss.GetInstance();
        }
        if (logicBoss == null)
        {
            return;
        }
        if (logicBoss.m_Boss != null)
        {
            logicBoss.m_Boss.Clear();
        }
        // The list is replaced even when nothing is stored, so a load without saved data leaves an
        // empty boss list.
        logicBoss.m_Boss = new List<Model_Boss>();

        string data = ObscuredPrefs.GetString(SaveDataID);
        if (data == string.Empty)
        {
            return;
        }

        string[] bossData = data.Split('|');
        if (bossData.Length > 0)
        {
            // Save writes bosses from last to first, and this loop reads records from last to
            // first, so CreateBoss is called in the boss list's original order.
            for (int i = bossData.Length - 1; i >= 0; i--)
            {
                var tem = bossData[i].Split('#');
                int id = int.Parse(tem[0]);
                int life = int.Parse(tem[1]);
                int column = int.Parse(tem[2]);
                int row = int.Parse(tem[3]);
                float x = float.Parse(tem[4]);
                float y = float.Parse(tem[5]);
                logicBoss.CreateBoss(id, column, row, life, x, y);
            }
        }

    }

    // 保存数据
    public void Save()
    {
        if (logicBoss == null)
        {
            logicBoss = LogicBoss.GetInstance();
        }
        if (logicBoss == null)
        {
            return;
        }
        Vector3 position;
        Model_Boss boss;
        int i = 0;
        string data = string.Empty;

        if (logicBoss.m_Boss != null && logicBoss.m_Boss.Count > 0)
        {
            for (i = logicBoss.m_Boss.Count - 1; i >= 0; i--)
            {
                boss = logicBoss.m_Boss[i];
                position = boss.transform.localPosition;
                // The stored life is the boss's current life, and positions are rounded to one
                // decimal; for example, x 12.34 is stored as 12.3.
                data += boss.id + "#" + boss.currentLife + "#" + boss.column + "#" + boss.row + "#" + position.x.ToString("0.0") + "#" + position.y.ToString("0.0");
                if (i > 0)
                {
                    data += "|";
                }
            }
        }

        ObscuredPrefs.SetString(SaveDataID, data);
        ObscuredPrefs.Save();
    }
}
