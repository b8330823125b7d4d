/*
 * Holds the game's tuning constants and the player's saved state as static fields mirrored in
 * ObscuredPrefs: gold, best score, equipped ball, per-item shop states, activity items,
 * achievements, consumable counts and a daily allowance for watching for gold. Init must run after
 * ItemManager.instance and AchievementManager exist, since the array sizes come from their lists.
 * Every setter after that indexes those arrays with 1-based ids and writes keys of the form prefix
 * + "-" + id. Most setters update memory and storage together and then call Save.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

namespace TalroDor.BallX
{
    public class Utils
    {
        public static readonly string NOADS_ID = "NOADS_ID";
        public static readonly string NOADS_PRODUCT_ID = "com.elrolor.bounzyball_noads_2.99";
        public static readonly ObscuredFloat TIME_TO_CONSIDER_BEING_STUCK = 10f;//10 seconds between shooting where an hit didn't occur is consider being stuck
        public static readonly ObscuredFloat VAULE_TIME_SCALE = 1;
        public static readonly ObscuredFloat VAULE_SHOOT_DELAY = .1f;

        public static readonly ObscuredInt VALUE_SPEED_BALL = 8;

        public static readonly ObscuredInt VALUE_MAX_TIME_NOT_HIT_ANY = 3;

        public static readonly ObscuredInt VALUE_REMOVE_ROW_TIMES = 2;

        public static readonly ObscuredFloat VAULE_TIME_SCALE_MAX = 5;
        public static readonly ObscuredInt VAULE_TIME_SCALE_EFFECT_START_TURN = 50;
        public static readonly ObscuredFloat VAULE_TIME_SCALE_ADD = 0.1f;
        public static readonly ObscuredInt VAULE_TIME_SCALE_PER_TURN = 20;

        public static readonly ObscuredInt VAULE_ALLCLEAR_MAXTIME = 4;
        public static readonly ObscuredInt VAULE_ALLCLEAR_TURN = 2;

        public static readonly ObscuredInt VAULE_BOSS_START_TURN = 10;
        public static readonly ObscuredInt VAULE_BOSS_LIFE_BASE = 1;
        public static readonly ObscuredInt VAULE_BOSS_PER_TURN = 10;
        public static readonly ObscuredInt VAULE_BOSS_PER_TURN_MAX = 10;
        public static readonly ObscuredInt VAULE_BOSS_DOUBLE_TURN = 5;
        public static readonly float VAULE_BOSS_FLY_TIME = 0.6f;
        public static readonly ObscuredInt VAULE_BOSS_MAX = 10;
        public static readonly ObscuredInt VAULE_BOSS_EAT_BALL = 5;

        public static readonly ObscuredInt VALUE_BURN_GOLD_TURN = 10;

        public static readonly ObscuredInt VALUE_MAX_GOLD = 25;

        public static readonly ObscuredInt VALUE_MAX_BALL = 25;

        public static readonly ObscuredInt VALUE_TURN_EXTRA_SHOOT = 3;//increase attack times on each X turns

        public static readonly ObscuredInt VALUE_DAY_GET_GOLD = 5;

        public static readonly Vector2 RATE_ADDBALL = new Vector2(1, 5); 
        public static readonly Vector2 RATE_ADDGOLD = new Vector2(3, 5); 


        /// <summary>
        /// These are key prefixes. Per-entry keys append "-" and the 1-based id, so shop item 1 is
        /// stored under BALL_SHOP_TYPE-1.
        /// </summary>
        private static readonly string PLAYER_PREFS_COIN = "COINS";
        private static readonly string PLAYER_PREFS_BEST_SCORE = "BEST_SCORE";
        private static readonly string PLAYER_PREFS_BALL_TYPE = "BALL_TYPE";
        private static readonly string PLAYER_PREFS_BALL_SHOP_TYPE = "BALL_SHOP_TYPE";

        private static readonly string PLAYER_PREFS_LAST_LOGIN = "LAST_LOGIN";
        private static readonly string PLAYER_PREFS_SHOP_GOLD_TIMES = "SHOP_GOLD_TIMES";

        private static readonly string PLAYER_ACTIVITY_SHOPITEMS = "ACTIVITYITEMS_TYPE";

        private static readonly string ACHIEVEMENT = "ACHIEVEMENT";
        /// <summary>
        /// These are the state strings for shop and activity items (bought, equipt) and for
        /// achievements (receive, finish). An id that was never written reads back as an empty
        /// string.
        /// </summary>
        public const string TYPE_BOUGHT = "bought";
        public const string TYPE_EQUIPT = "equipt";
        public const string TYPE_RECEIVE = "receive";
        public const string TYPE_FINISH = "finish";

        public static ObscuredInt currentBallType;
        public static ObscuredInt currentGold;

        public static ObscuredInt bestScores;

        /// <summary>
        /// Element i holds the state of the item with id i + 1.
        /// </summary>
        public static ObscuredString[] shopList;
        public static ObscuredInt itemNums;

        /// <summary>
        /// Set by ResetTryID to the id after the highest owned item, or -1 when no item is left.
        /// </summary>
        public static ObscuredInt tryClothID = 0;

        public static ObscuredString[] shopActivityList;
        public static ObscuredString[] achievementList;

       
        /// <summary>
        /// Reads the no-ads flag, which is false until SetNoAds has stored it.
        /// </summary>
        public static bool CheckISNoAds()
        {
            return ObscuredPrefs.GetBool(NOADS_ID, false);
        }

        public static void SetNoAds()
        {
            ObscuredPrefs.SetBool(NOADS_ID, true);
            ObscuredPrefs.Save();
            AdsManager.NoAds();
        }

        public static void Init()
        {
            bestScores = ObscuredPrefs.GetInt(PLAYER_PREFS_BEST_SCORE, 0);
            currentGold = ObscuredPrefs.GetInt(PLAYER_PREFS_COIN, 0);
            // A negative saved balance is read back as 0.
            if(currentGold <= 0) { currentGold = 0; }

            currentBallType = ObscuredPrefs.GetInt(PLAYER_PREFS_BALL_TYPE, 0);//currentBallType is the index of the shop list 
            // The arrays are sized from the current lists, so slots for ids that were never saved
            // simply read as empty.
            itemNums = ItemManager.instance.list.Length;//how many prop
            shopList = new ObscuredString[itemNums];

            //prop
            shopActivityList = new ObscuredString[ItemManager.instance.shopActivityList.Length];
            for (int i = 0; i < itemNums; i++)
            {
                shopList[i] = ObscuredPrefs.GetString(PLAYER_PREFS_BALL_SHOP_TYPE + "-" + (i+1), string.Empty);
            }

            //activity
            for(int i = 0; i < ItemManager.instance.shopActivityList.Length; i++)
            {
                shopActivityList[i] = ObscuredPrefs.GetString(PLAYER_ACTIVITY_SHOPITEMS + "-" + (i+1), string.Empty);
            }

            //Achievement
            int achievementNum = AchievementManager.GetInstance()._achievementList.Count;


            achievementList = new ObscuredString[achievementNum];
            for(int i = 0; i < achievementNum; i++)
            {
                achievementList[i] = ObscuredPrefs.GetString(ACHIEVEMENT + "-" + (i+1), string.Empty);
            }

            InitItems();

            // This override changes only the in-memory balance. It reaches storage on the next
            // AddCoins, which saves the current gold plus the change.
            if (GameManager.GetInstance().isChannelPackage)
                currentGold = 3000;
        }


        /// <summary>
        /// other item
        /// </summary>
        public static Dictionary<ItemType, ObscuredInt> ItemDict = new Dictionary<ItemType, ObscuredInt>();
        private static readonly string ITEM_ID = "ITEM_ID";

        /// <summary>
        /// Rebuilds ItemDict from a string of "type|count" entries joined by '@', where type is the
        /// enum's integer value. Only bomb is registered, starting at 0, so saved entries for any
        /// other type are parsed and then ignored.
        /// </summary>
        private static void InitItems()
        {
            // Clearing first also empties the old instance for any code still holding a reference
            // to it.
            if (ItemDict != null)
                ItemDict.Clear();
            ItemDict = new Dictionary<ItemType, ObscuredInt>();

            ItemDict.Add(ItemType.bomb, 0);

            string itemInfos = ObscuredPrefs.GetString(ITEM_ID, string.Empty);
            if (itemInfos != string.Empty)
            {
                string[] arr = itemInfos.Split('@');
                for (int i = 0; i < arr.Length; i++)
                {
                    string[] info = arr[i].Split('|');
                    ItemType type = (ItemType)int.Parse(info[0]);
                    if (ItemDict.ContainsKey(type))
                        ItemDict[type] = int.Parse(info[1]);
                }
            }
        }

        /// <summary>
        /// Adds changeNum to a registered type (negative to spend, with no floor) and rewrites the
        /// whole dictionary in the format InitItems reads. With one entry of count 3, the result is
        /// "T|3" with no trailing '@'. Unregistered types are ignored, and no Save call follows the
        /// write.
        /// </summary>
        public static void SaveItemNum(ItemType type, int changeNum)
        {
            if (!ItemDict.ContainsKey(type))
                return;

            ItemDict[type] += changeNum;

            int count = ItemDict.Count;
            int written = 0;
            string result = string.Empty;
            foreach (KeyValuePair<ItemType, ObscuredInt> item in ItemDict)
            {
                result += ((int)item.Key) + "|" + item.Value;

                written++;
                if (written < count)
                    result += "@";
            }

            ObscuredPrefs.SetString(ITEM_ID, result);
        }


        /// <summary>
        /// 查看物品数量
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static ObscuredInt GetItemNum(ItemType type)
        {
            // Unregistered types report 0 rather than throwing.
            if (!ItemDict.ContainsKey(type))
                return 0;

            return ItemDict[type];
        }



        /// <summary>
        /// Example with five items where ids 1 and 3 are owned: the loop ends at 3, so the result
        /// is 4. Owning id 5 gives 6, which is past the last id, so the result is -1. Owning
        /// nothing gives 1.
        /// </summary>
        public static void ResetTryID()
        {
            tryClothID = 0;

            for (int i = 0; i < itemNums; i++)
            {
                if (shopList[i] == TYPE_BOUGHT || shopList[i] == TYPE_EQUIPT)
                    tryClothID = i + 1;
            }

            tryClothID++;
            if (tryClothID >= itemNums + 1)
                tryClothID = -1;
        }

        /// <summary>
        /// index is 1-based. Equipping marks this item and demotes any other equipped item to
        /// bought, so at most one stays equipped. Any state other than the two named ones is stored
        /// as bought.
        /// </summary>
        public static void SetShopCellState(int index, string state)
        {
            if (state == Utils.TYPE_BOUGHT)
            {
                shopList[index - 1] = state;
                ObscuredPrefs.SetString(PLAYER_PREFS_BALL_SHOP_TYPE + "-" + index, state);
            }
            else if (state == Utils.TYPE_EQUIPT)
            {
                for (int i = 0; i < itemNums; i++)
                {
                    if (i == index - 1)
                    {
                        shopList[index - 1] = state;
                        ObscuredPrefs.SetString(PLAYER_PREFS_BALL_SHOP_TYPE + "-" + index, state);
                    }
                    else if (shopList[i] == state)
                    {
                        shopList[i] = TYPE_BOUGHT;
                        ObscuredPrefs.SetString(PLAYER_PREFS_BALL_SHOP_TYPE + "-" + (i + 1), TYPE_BOUGHT);
                    }
                }
            }
            else
            {
                shopList[index - 1] = TYPE_BOUGHT;
                ObscuredPrefs.SetString(PLAYER_PREFS_BALL_SHOP_TYPE + "-" + index, TYPE_BOUGHT);
            }
	      
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// 改变成就状态,相同的改回去
        /// </summary>
        /// <param name="index"></param>
        /// <param name="state"></param>
        public static void ChangeAchievementState(int index,string state)
        {
            // Receiving marks this achievement received and sets any other received one back to
            // finished, so at most one stays received. Unlike the shop, other states are stored
            // exactly as given.
            if(state == Utils.TYPE_FINISH)
            {
                achievementList[index-1] = state;
                ObscuredPrefs.SetString(ACHIEVEMENT + "-" + index,Utils.TYPE_FINISH);
            }
            else if(state == Utils.TYPE_RECEIVE)
            {
                for(int i = 0;i < achievementList.Length; i++)
                {
                    if(i == index - 1)
                    {
                        achievementList[index-1] = state;
                        ObscuredPrefs.SetString(ACHIEVEMENT + "-" + index,state);
                    }
                    else if(achievementList[i] == state)
                    {
                        achievementList[i] = Utils.TYPE_FINISH;
                        ObscuredPrefs.SetString(ACHIEVEMENT + "-" + (i + 1),Utils.TYPE_FINISH);
                    }
                }
            }
            else
            {
                achievementList[index-1] = state;
                ObscuredPrefs.SetString(ACHIEVEMENT + "-" + index,state);
            }

            ObscuredPrefs.Save();
        }

        public static void ChangeBallType(int type)
        {
            // The same type returns early, skipping both the save and the equip refresh in
            // ItemManager.
            if (currentBallType == type)
                return;

            currentBallType = type;
            ObscuredPrefs.SetInt(PLAYER_PREFS_BALL_TYPE, currentBallType);
            ObscuredPrefs.Save();

            ItemManager.instance.UpdateEquipItem();
        }

        public static void AddCoins(int add)
        {
            // A negative add spends gold. There is no floor here, so the stored balance can go
            // below 0 until Init reads it back.
            currentGold += add;
            ObscuredPrefs.SetInt(PLAYER_PREFS_COIN, currentGold);
            ObscuredPrefs.Save();
        }

        public static void SetBestScore(int score)
        {
            // Only a higher score is stored, so an equal or lower one causes no write.
            if (bestScores < score)
            {
                bestScores = score;
                ObscuredPrefs.SetInt(PLAYER_PREFS_BEST_SCORE, bestScores);
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// 用于记录一天中观看激活次数
        /// </summary>
        public static ObscuredInt CosetWatchGoldTimes()
        {
            // Reading through GetWatchGoldTimes first lets a new day refill before the decrement.
            // On a new day, 5 becomes 4 and is saved; at 0 the count stays 0.
            ObscuredInt num = GetWatchGoldTimes();
            num--;
            if(num <= 0) { num = 0; }
            ObscuredPrefs.SetInt(PLAYER_PREFS_SHOP_GOLD_TIMES, num);
            ObscuredPrefs.Save();
            return num;
        }

        public static ObscuredInt GetWatchGoldTimes()
        {
            DateTime now = System.DateTime.Now;
            string lastTime = ObscuredPrefs.GetString(PLAYER_PREFS_LAST_LOGIN, string.Empty);
            int leftTimes = ObscuredPrefs.GetInt(PLAYER_PREFS_SHOP_GOLD_TIMES, 0);
            // On the first run, records today and grants the full daily count.
            if (lastTime == string.Empty)
            {
                // The date is saved as year-month-day without zero padding, which the split on '-'
                // below reads back.
                ObscuredPrefs.SetString(PLAYER_PREFS_LAST_LOGIN, now.Year + "-" + now.Month + "-" + now.Day);
                ObscuredPrefs.SetInt(PLAYER_PREFS_SHOP_GOLD_TIMES, VALUE_DAY_GET_GOLD);
                ObscuredPrefs.Save();
                return VALUE_DAY_GET_GOLD;
            }

            string[] dateSets = lastTime.Split('-');
            int year = int.Parse(dateSets[0]);
            int month = int.Parse(dateSets[1]);
            int day = int.Parse(dateSets[2]);

            DateTime last = new DateTime(year, month, day);
            // last is midnight of the saved day. Any time on a later calendar day therefore gives
            // Days of at least 1, while a later time on the same day gives 0.
            TimeSpan span = now - last;

            if (span.Days >= 1)
            {
                // The saved day changes only on a refill, so it records the day of the last
                // refill.
                ObscuredPrefs.SetString(PLAYER_PREFS_LAST_LOGIN, now.Year + "-" + now.Month + "-" + now.Day);
                ObscuredPrefs.SetInt(PLAYER_PREFS_SHOP_GOLD_TIMES, VALUE_DAY_GET_GOLD);
                ObscuredPrefs.Save();
                return VALUE_DAY_GET_GOLD;
            }
            else
            {
                // A stored count above the daily maximum is capped on the way out but not
                // rewritten.
                if (leftTimes > VALUE_DAY_GET_GOLD)
                    leftTimes = VALUE_DAY_GET_GOLD;
                return leftTimes;
            }
        }

        /// <summary>
        /// 改变活动商品的状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        public static void SetActivityState(int id, string state)
        {
            // id is 1-based. Unlike SetShopCellState, equipping here does not demote other
            // equipped activity items, and the loop changes only the matching id. Other states are
            // stored as bought.
            if (state == Utils.TYPE_BOUGHT)
            {
                shopActivityList[id-1] = state;
                ObscuredPrefs.SetString(PLAYER_ACTIVITY_SHOPITEMS + "-" + id, state);
            }
            else if (state == Utils.TYPE_EQUIPT)
            {
                for (int i = 0; i < ItemManager.instance.shopActivityList.Length; i++)
                {
                    if (i == id - 1)
                    {
                        shopActivityList[id - 1] = state;
                        ObscuredPrefs.SetString(PLAYER_ACTIVITY_SHOPITEMS + "-" + id, state);
                    }
                }
            }
            else
            {
                shopActivityList[id - 1] = TYPE_BOUGHT;
                ObscuredPrefs.SetString(PLAYER_ACTIVITY_SHOPITEMS + "-" + id, TYPE_BOUGHT);
            }

            ObscuredPrefs.Save();
        }
    }
}
