/*
 * Holds the brick and ball colour tables set in the Inspector and picks the ball colour for the
 * current or tried-on item, falling back to white.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TalroDor.BallX
{
    public class ColorManager : MonoBehaviour
    {
        [SerializeField]
        Color[] _brickList;

        [SerializeField]
        Color[] _ballList;

        public static ColorManager instance;

        void Awake()
        {
            instance = this;
        }

        public Color[] brickList
        {
            get { return _brickList; }
        }

        public Color[] ballList
        {
            get { return _ballList; }
        }

        public Color ballColor
        {
            get
            {
				if (_ballList == null || (int)Utils.currentBallType < 0 || (int)Utils.currentBallType >= _ballList.Length) {
					return Color.white;
				}
				// During a try-on the table is indexed by tryClothID itself, while ItemManager
				// indexes its item list by tryClothID minus one.
				if (Model_TryOn.instance != null && Model_TryOn.instance.hasTryOn && (int)Utils.tryClothID - 1 >= 0) {
					return _ballList [Utils.tryClothID];
				}
				return _ballList[Utils.currentBallType];
			}
        }
    }
}
