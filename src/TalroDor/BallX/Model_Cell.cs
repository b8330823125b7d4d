/*
 * Grid cell whose behaviour depends on its type. Bricks lose one life per ball hit, show the
 * count, shake while alive, and leave the grid at zero with score and possible achievements. Coin
 * and addBall cells grant their reward and remove themselves on the first hit; iron cells ignore
 * hits. Normal cells also take a tap that detonates an armed bomb on them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace TalroDor.BallX
{
	public class Model_Cell : Model_CellCore {

		[SerializeField]
		private Image[] _ballList;
		[SerializeField]
		private Image _ring;
		[SerializeField]
		private Image _block;

		public Image image;
		public Text leftText;
		public int blockLife = 0;
		public Model_Iron iron;
		// Use this for initialization
		void Start () 
		{
			// Snapshot of the starting life, used for achievements after life has run down.
			blockLife = life;
			if(type == HitType.normal)
			{
				ActiveButton(image).click = (MyButton btn)=>{
					if(Model_Item_Bomb.GetInstance().ActiveBomb)
					{
						Model_Item_Bomb.GetInstance().Bomb();
						Model_Grid.instance.RemoveCell(this, true);
						Effect_Bomb.GetInstance().Show(transform as RectTransform);
					}
				};
			}

			// Taps stay off until ActiveTouch(true) turns raycasts on.
			ActiveTouch(false);
		}

		public override void  AddLife(int value)
		{
			if(type == HitType.normal)
			{
				life += value;
				if(leftText != null)
					leftText.text = life + "";

				ChangeColor();
			}
		}

		public override void SetLife(int value)
		{
			// Without a label the call changes nothing, not even life.
			if(leftText == null)
				return;
			life = value;
			if(leftText != null)
				leftText.text = life + "";

			ChangeColor();
		}

		private void ChangeColor()
		{
			if(image == null)
				return;
			
			Color[] list = ColorManager.instance.brickList;
			int lastIndex = list.Length;

			// Colour repeats every 40 life in bands of five: 0-5 uses index 0, 26-30 uses index 5,
			// and 31-39 fall through to the last colour. Life 47 gives 7, which is index 1. The
			// clamp below also covers lists shorter than six.
			int tempLife = life%40;
			if(tempLife <= 5)
			{
				lastIndex = 0;
			}
			else if(tempLife <= 10)
			{
				lastIndex = 1;
			}
			else if(tempLife <= 15)
			{
				lastIndex = 2;
			}
			else if(tempLife <= 20)
			{
				lastIndex = 3;
			}
			else if(tempLife <= 25)
			{
				lastIndex = 4;
			}
			else if(tempLife <= 30)
			{
				lastIndex = 5;
			}

			if(lastIndex >= list.Length )
			{
				lastIndex = list.Length - 1;
			}

			image.color = list[lastIndex];
		}

		private void AddBall()
		{
			GameManager.GetInstance().mLogic.AddExtraShootBall();
			GameManager.GetInstance().ModelGrid.RemoveCell(this, true);
		}

		private void AddCoin()
		{
			// Moves the shared CoinText label to this cell, pops it in, and shrinks it away after
			// 0.8 s.
			Transform coinText = GameObject.Find("CoinText").transform;
			coinText.position = this.transform.position;
			coinText.DOScale(1, 0.4f);
			coinText.DOScale(0,0.4f).SetDelay(0.8f);

			Utils.AddCoins(5);
			Model_Background.GetInstance().goldNum.text = Utils.currentGold + "";
			GameManager.GetInstance().ModelGrid.RemoveCell(this, true);
		}

		private void RemoveBrick()
		{
			GameManager.GetInstance().ModelGrid.RemoveCell(this, true);
		}

		private void AddScore()
		{
			GameManager.GetInstance().mLogic.AddScore();
		}

		public void InitBallType ()
		{
			int ballType = Utils.currentBallType;
			Color ballColor = ColorManager.instance.ballColor;
			// Shows only the image whose index matches the current ball type, tinted with the ball
			// colour.
			for(int i=0; i< _ballList.Length; i++)
			{
				if(i == ballType)
				{
					_ballList[i].gameObject.SetActive(true);
					_ballList[i].color = ballColor;
				}
				else
				{
					_ballList[i].gameObject.SetActive(false);
				}
			}
			_ring.color = ballColor;
		}

		public void ActiveTouch(bool active)
		{
			image.raycastTarget = active;
		}
		public override bool IsHittedCanRemove()
		{
			bool deleted = false;
			switch(type)
			{
			case HitType.iron:
				break;
			case HitType.brick:
				// Life is clamped at zero before the label and colour update.
				life--;
				if(life < 0)
					life = 0;
				SetLife(life);
				if(life > 0)
				{
					this.Shake(_block.transform);
					deleted = false;
				}
				else
				{
					if(GameManager.GetInstance().isShowAchievement == true)
					{
						if(blockLife > 5)
						{
							AchievementManager.GetInstance().Add(AchievementType._block_Five);
							if(blockLife > 10)
							{
								AchievementManager.GetInstance().Add(AchievementType._block_Ten);
							}
						}
					}

					RemoveBrick();
					deleted = true;
				}
				// Score is added on every brick hit, not only the final one.
				AddScore();
				break;
			case HitType.addBall:
				deleted = true;
				AddBall();
				break;
			case HitType.coin:
				deleted = true;
				AddCoin();
				break;
			}
			// True only when the cell removed itself; iron always returns false.
			return deleted;
		}
	}
}
