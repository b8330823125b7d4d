/*
 * Keeps a daily sign-in streak in static fields, saved to ObscuredPrefs as "start date|day
 * count|claimed flag". InitData loads it once. Load derives the count from whole days since the
 * stored date, keeping the streak if the last claim is at most a day old and resetting it
 * otherwise. Sign reloads first, refuses and resets when the count has moved, and otherwise stamps
 * the claim time as the new start date.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class Manager_Sign
{
    private static readonly string ID_Sign = "ID_Sign_[2018-1-11]";
    private static readonly char Char_Split = '|';


    private static bool m_isInited = false;
    private static int m_totalDays = 0;
    private static System.DateTime m_startDate;
    private static bool m_signed;

    public Manager_Sign()
    {
        ;
    }

    public static int GetSignDays()
    {
        return m_totalDays;
    }

    public static bool GetHasSigned()
    {
        return m_signed;
    }

    public static void InitData()
    {
        if (m_isInited)
            return;

        m_isInited = true;
        Load();
    }

    private static void Load()
    {
        string info = ObscuredPrefs.GetString(ID_Sign, string.Empty);
        if (info != string.Empty)
        {
            string[] arr = info.Split(Char_Split);
            // Parse reads the date with the current culture, the same one ToString used when the
            // date was saved.
            m_startDate = System.DateTime.Parse(arr[0]);
            m_signed = bool.Parse(arr[2]);
            // Days counts whole 24-hour spans, so a claim at 20:00 followed by a check at 10:00
            // the next morning still gives 0.
            m_totalDays = (System.DateTime.Now - m_startDate).Days;
            // One day after a claim the next cell is current and unclaimed; a day missed starts over.
            if (m_totalDays > (m_signed ? 1 : 0))
            {
                ClearAndSave();
            }
            else if (m_totalDays >= 0)
            {
                m_signed = m_signed && m_totalDays == 0;
                // Example: saved count 3 with today claimed, checked a day later: 1 is not above
                // 1, so the flag clears and the count becomes 1 + 3 = 4, the index of today's
                // unclaimed cell.
                m_totalDays += int.Parse(arr[1]);
            }
        }
        else
        {
            m_startDate = System.DateTime.Now;
            m_totalDays = 0;
            m_signed = false;
        }
    }

    public static void ClearAndSave()
    {
        m_startDate = System.DateTime.Now;
        m_totalDays = 0;
        m_signed = false;

        string temp = string.Empty;
        temp += m_startDate.ToString() + Char_Split + m_totalDays.ToString() + Char_Split + m_signed.ToString();
        ObscuredPrefs.SetString(ID_Sign, temp);
        ObscuredPrefs.Save();
    }

    public static void Sign(UnityAction<bool> callback)
    {
        int temp = m_totalDays;
        Load();
        // A count that moved since the last load refuses the claim, and so does a reset made
        // inside Load.
        if (temp != m_totalDays)
        {
            ClearAndSave();
            if (callback != null)
                callback(false);
        }
        else if (!m_signed)
        {
            m_startDate = System.DateTime.Now;
            m_signed = true;

            string str = string.Empty;
            str += m_startDate.ToString() + Char_Split + m_totalDays.ToString() + Char_Split + m_signed.ToString();

            ObscuredPrefs.SetString(ID_Sign, str);
            ObscuredPrefs.Save();
            if (callback != null)
                callback(true);
        }
        else
        {
            if (callback != null)
                callback(false);
        }
    }
}
