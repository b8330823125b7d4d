/*
 * Icon for one gift entry: CheckType shows only the child object whose type matches and prints the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using TalroDor.BallX;

[System.Serializable]
public class GiftDetailCell{
    public ItemType type;
    public GameObject cell;
}

public class Model_GiftDetailCell : MonoBehaviour {
    [SerializeField]
    private GiftDetailCell[] list;
    [SerializeField]
    private Text showNum;
	

    /// <summary>
    /// Every entry is toggled, so a type with no match hides all icons; num 5 shows "x5".
    /// </summary>
    public void CheckType(ItemType type, int num)
    {
        for (int i = 0; i < list.Length; i++)
        {
            list[i].cell.SetActive(type == list[i].type);
        }
        showNum.text = "x" + num;
    }
}
