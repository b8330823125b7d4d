/*
 * Turns an item's list of effects into numbered description lines, either as plain English strings
 * or through a UI Text that is first filled by LanguageMananger.Get. ItemEffectProperty formats
 * one effect, and ItemProperty joins them.
 */
namespace TalroDor.BallX
{
    using UnityEngine.UI;

    [System.Serializable]
    public class ItemEffectProperty
	{
        public ItemEffectType type;
        public int value;

		/// <summary>
		/// Returns an empty string for any type without a case, and that entry still gets its
		/// number prefix in GetDesc.
		/// </summary>
		public string Desc()
        {
            string desc = string.Empty;
            switch (type)
            {
                case ItemEffectType.shoot_rate:
                    desc = string.Format("Attack Speed + {0}%", value);
                    break;
                case ItemEffectType.extra_balls_game_star:
                    desc = string.Format("Ball + {0}", value);
                    break;
                case ItemEffectType.extra_balls_each_turn:
                    desc = string.Format("Multidirectional + {0}", value);
                    break;
                case ItemEffectType.add_speed:
                    desc = string.Format("Speed + {0}%", value);
                    break;
                default:
                    break;
            }
            return desc;
        }
        
        /// <summary>
        /// Reads txt.text after LanguageMananger.Get and appends the value, so the result depends
        /// on what that call left in txt; the same text is returned.
        /// </summary>
        public string Desc(Text txt)
        {
            switch (type)
            {
                case ItemEffectType.shoot_rate:
                    LanguageMananger.Get(txt, "Attack Speed +");
                    txt.text = $"{txt.text}{value}%";
                    break;
                case ItemEffectType.extra_balls_game_star:
                    LanguageMananger.Get(txt, "Ball +");
                    txt.text = $"{txt.text}{value}{string.Empty}";
                    break;
                case ItemEffectType.extra_balls_each_turn:
                    LanguageMananger.Get(txt, "Multidirectional +");
                    txt.text = $"{txt.text}{value}{string.Empty}";
                    break;
                case ItemEffectType.add_speed:
                    LanguageMananger.Get(txt, "Speed +");
                    txt.text = $"{txt.text}{value}%";
                    break;
                default:
                    break;
            }
            return txt.text;
        }

	}

	[System.Serializable]
	public class ItemProperty
	{
		public int cost;

		public ItemEffectProperty[] effectList;

		public string GetDesc()
        {
            string desc = string.Empty;
            int length = effectList.Length;
            for (int i = 0; i < length; i++)
            {
                // A newline goes only between entries: effects [extra_balls_game_star 2, add_speed
                // 10] give "1.Ball + 2\n2.Speed + 10%", and an empty list gives an empty string.
                desc = $"{desc}{i + 1}.{effectList[i].Desc()}{((i < length - 1) ? "\n" : string.Empty)}";
            }

            return desc;
		}

		public void GetDesc(Text txt)
		{
			string desc = string.Empty;
            int length = effectList.Length;
            for (int i = 0; i < length; i++)
            {
                // txt is overwritten by each Desc call and serves as scratch space; the joined
                // result replaces it only after the loop.
                desc = $"{desc}{i + 1}.{effectList[i].Desc(txt)}{((i < length - 1) ? "\n" : string.Empty)}";
            }

            txt.text = desc;
		}
	}
}
