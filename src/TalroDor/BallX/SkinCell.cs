/*
 * Shows the ball skin that matches the owned or trial ball type and turns accessories on or off on
 * it. UpdateSkin activates exactly one child from _list. BodyChange walks the accessory slots,
 * reads each slot's saved state and passes it to switchSkin, which toggles either a named child of
 * the active skin or shared objects on Model_Background. SkinBody, SkinLeftArm and SkinRightArm
 * inherit this behaviour.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace TalroDor.BallX
{

    public class SkinCell : MonoBehaviour
    {
        [SerializeField]
        GameObject[] _list = null;

        public void UpdateSkin()
        {
            ObscuredInt type = Utils.currentBallType;
            // A trial cloth ID above zero overrides the owned ball type; for example, type 2 with
            // tryClothID 4 shows child 4. An ID of zero or less keeps the owned type.
            if (Utils.tryClothID > 0)
            {
                type = Utils.tryClothID;
            }
            // The type is used directly as an index, so _list needs an entry for every type value
            // in use.
            for (int i = 0; i < _list.Length; i++)
            {
                _list[i].SetActive((int)type == i);
            }
        }

        public void BodyChange()
        {
            ObscuredInt type = Utils.currentBallType;
            if (Utils.tryClothID > 0)
            {
                type = Utils.tryClothID;
            }
            // A slot counts as equipped only when its saved string is exactly "equipt"; any other
            // value hides it. The loop length comes from ItemManager.instance.shopActivityList, so
            // Utils.shopActivityList must be at least that long.
            ObscuredString[] isEquiptStr = Utils.shopActivityList; //商店装备列表
            for (int i = 0; i < ItemManager.instance.shopActivityList.Length; i++)
            {
                if (isEquiptStr[i] == "equipt")
                {
                    switchSkin(i, _list[(int)type].transform, true);
                }
                else
                {
                    switchSkin(i, _list[(int)type].transform, false);
                }
            }
        }

        /// <summary>
        /// The slot index picks the target. Slots 0 and 3 toggle shared objects on
        /// Model_Background; slots 1, 2, 5 and 6 toggle a child of the given skin by name; slot 4
        /// does both. A missing child ends the call with nothing changed, and indexes above 6 do
        /// nothing.
        /// </summary>
        private void switchSkin(int index, Transform go, bool IsEquipt)
        {
            switch (index)
            {
                case 0:
                    Model_Background.GetInstance().stick.SetActive(IsEquipt);
                    break;
                case 1:
                    if (go.Find("hat") == null) return;
                    go.Find("hat").gameObject.SetActive(IsEquipt);
                    break;
                case 2:
                    if (go.Find("face") == null) return;
                    go.Find("face").gameObject.SetActive(IsEquipt);
                    break;
                case 3:
                    {
                        Model_Background.GetInstance().gloves1.SetActive(IsEquipt);
                        Model_Background.GetInstance().gloves2.SetActive(IsEquipt);
                    }
                    
                    break;
                case 4:
                    // If the skin has no nose child, the Model_Background jiao object is also left
                    // as it was, because the return comes first.
                    if (go.Find("nose") == null) return;
                    go.Find("nose").gameObject.SetActive(IsEquipt);
                    Model_Background.GetInstance().jiao.SetActive(IsEquipt);
                    break;
                case 5:
                    if (go.Find("star") == null)
                    {
                        return;
                    }
                    go.Find("star").gameObject.SetActive(IsEquipt);
                    break;
                case 6:
                    if (go.Find("mustache") == null)
                    {
                        return;
                    }
                    go.Find("mustache").gameObject.SetActive(IsEquipt);
                    break;
                default:
                    break;
            }
        }
    }
}
