/*
 * Publishes the last-awakened instance statically; GetWatchDiamond returns getDiamond of the first
 * entry with id "watch", or 0 if none.
 */
using UnityEngine;

public class DataShop : MonoBehaviour
{
    public diamondDetail[] diamondDetailList;
    public static DataShop instance;

    void Awake()
    {
        instance = this;
    }

    public int GetWatchDiamond()
    {
        for (int i = 0; i < diamondDetailList.Length; i++)
        {
            if (diamondDetailList[i].id == "watch") return diamondDetailList[i].getDiamond;
        }
        return 0;
    }
}
