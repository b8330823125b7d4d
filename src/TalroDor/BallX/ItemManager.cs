/*
 * Turns the equipped or tried-on shop item into gameplay modifiers. Every update first resets time
 * scale, shot delay and extra-ball counts to defaults through CoreData, then applies each effect
 * of the item, then refreshes the player's skins. Item ids are 1-based, with 0 meaning none, so id
 * n reads list[n-1]. The try-on path also grants extra starting balls to the game in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.Detectors;

namespace TalroDor.BallX
{
    public class ItemManager : MonoBehaviour
    {

        public static ItemManager instance;
        //商店物品列表
        public ItemProperty[] list;
        //游戏中用到的物品
        public Data_FunctionItem[] functionItemList;

        public String[] shopActivityList;
        //金币碎片宝箱
        public GiftProperty[] giftDataList;

        public int allClearRewardNum = 3;

        //数据
		public ObscuredFloat m_turnTimeScale = 0f;
        public ObscuredFloat shootDelay;
		public ObscuredInt extraShootBallStartGame;
		public ObscuredInt extraShootBallEachTurn;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Restoring defaults first keeps repeated updates from stacking: switching items drops the
        /// old bonuses before the new ones are added.
        /// </summary>
        void CoreData()
        {
            // With a bonus of 0, ChangeTimeScale yields exactly the base scale, which the next
            // line sets again.
            m_turnTimeScale = 0;
            ChangeTimeScale((float)m_turnTimeScale);
            Time.timeScale = Utils.VAULE_TIME_SCALE;
            shootDelay = Utils.VAULE_SHOOT_DELAY;
            extraShootBallStartGame = 0;
            extraShootBallEachTurn = 0;
        }

        /// <summary>
        /// Scans from the end, so with duplicate types the last entry wins; returns null when no
        /// entry matches.
        /// </summary>
        public Data_FunctionItem GetFunctionItemData(ItemType type) {
            for(int i=functionItemList.Length-1;i>=0;i--){
                if(functionItemList[i].type == type){
                    return functionItemList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 改变TimeScale
        /// </summary>
        public void ChangeTimeScale(float equipItemPropertyValue)
        {
            // The value is a percentage bonus: a base of 1 with value 20 gives 1 × (1 + 0.2) =
            // 1.2, and a negative value slows the game.
            Time.timeScale = Utils.VAULE_TIME_SCALE * (1 + 0.01f * equipItemPropertyValue); ;
        }

        public void InitData()
        {
            CoreData();
            UpdatePlayerSkin();
        }

        public void UpdateEquipItem()
        {
            ObscuredInt equipID = Utils.currentBallType;
            CoreData();
            // Ball type 0 means no item is equipped, so only the defaults and skins apply.
            if (equipID > 0)
            {
                equipID -= 1;
                ItemProperty property = list[equipID];
                for (int i = 0; i < property.effectList.Length; i++)
                {
                    ItemEffectProperty itemEffect = property.effectList[i];
                    switch (itemEffect.type)
                    {
                        case ItemEffectType.shoot_rate:
                            // Shot delay shrinks by value percent: value 25 turns a base delay of
                            // 0.2 into 0.15. Speed and delay effects overwrite, so the last of
                            // several wins, while extra-ball effects add up.
                            shootDelay = Utils.VAULE_SHOOT_DELAY * (1 - 0.01f * itemEffect.value);
                            break;
                        case ItemEffectType.extra_balls_game_star:
                            extraShootBallStartGame += itemEffect.value;
                            break;
                        case ItemEffectType.extra_balls_each_turn:
                            extraShootBallEachTurn += itemEffect.value;
                            break;
                        case ItemEffectType.add_speed:
						m_turnTimeScale = itemEffect.value;
						ChangeTimeScale (m_turnTimeScale);
                            break;
                    }
                }
            }

            UpdatePlayerSkin();
        }
        public void UpdateEquipItemTryOn()
        {
            // tryClothID 0 gives -1, which leaves the defaults from CoreData in place.
            int equipID = (int)Utils.tryClothID - 1;
            CoreData();
            if (equipID >= 0)
            {
                ItemProperty property = list[equipID];
                for (int i = 0; i < property.effectList.Length; i++)
                {
                    ItemEffectProperty itemEffect = property.effectList[i];
                    switch (itemEffect.type)
                    {
                        case ItemEffectType.shoot_rate:
                            shootDelay = Utils.VAULE_SHOOT_DELAY * (1 - 0.01f * itemEffect.value);
                            break;
                        case ItemEffectType.extra_balls_game_star:
                            extraShootBallStartGame += itemEffect.value;

                            // Unlike the equip path, the bonus balls go straight into the running
                            // game and a tip bubble shows the amount; the remaining-ball display
                            // is refreshed only while the board is stable.
                            if (itemEffect.value > 0)
                            {
                                LogicGame.GetInstance().AddExtraShootBall(itemEffect.value);
                                Model_SayBubble.ShowTip(SayType.ball, itemEffect.value);
                                if (LogicGame.GetInstance().isStable)
                                {
                                    Model_PlayerController.GetInstance().UpdateRemainBallNum(LogicGame.GetInstance().mShootExtraBallNum + 1);
                                }

                            }
                            break;
                        case ItemEffectType.extra_balls_each_turn:
                            extraShootBallEachTurn += itemEffect.value;
                            break;
                        case ItemEffectType.add_speed:
                            m_turnTimeScale = itemEffect.value;
                            ChangeTimeScale(m_turnTimeScale);
                            break;
                    }

                }
            }

            UpdatePlayerSkin();
        }


        /// <summary>
        /// 更新玩家角色的皮肤，与ItemManager无关，此处用于统一调用
        /// </summary>
        public void UpdatePlayerSkin()
        {
            SkinBody.instance.UpdateSkin();
			SkinBody.instance.BodyChange ();
            SkinLeftArm.instance.UpdateSkin();
            SkinRightArm.instance.UpdateSkin();
            SkinHandyBall.instance.UpdateColor();
            Model_Grid.instance.UpdateSkin();
        }

    }
}
