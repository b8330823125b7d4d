/*
 * Moves a ball by hand each physics step, bouncing it off blocks and screen walls and collecting
 * pickups. FixedUpdate calls CheckHit, which advances the ball along Direction, tests the floor,
 * resolves grid hits through BlockHitBall, then clamps against the walls and records lastPosition
 * for the next step. A block hit steers the ball in ChangeNewDirection, damages the cell and plays
 * a sound and effect. On reaching the floor, or when an extra ball touches a block or pickup,
 * DropThisBall stops the movement and hands the ball to Model_BallController to fade out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

namespace TalroDor.BallX
{
	public class Model_Ball : MonoBehaviour
	{
		/// <summary>
		/// Static, so it is shared by every ball: hit effects spawn at most once per real-time
		/// second across all balls.
		/// </summary>
		private static float _lastHitEffectSpawn;
		[SerializeField]
		private AudioClip hitBrick;
		[SerializeField]
		private AudioClip hitPickable;

		public Action<Ball> HitFloor;

		private Transform _trans;
		private Model_BallController _controller;

		private bool _hitGround = false;
		private Vector3 _boundForce = Vector3.zero;
		public float Speed;
		public float SpeedValue;

		private Vector3 Direction;
		private Vector3 baseOffsetDirection = Vector3.down * 0.15f;

		private Vector3 lastPosition = Vector3.zero;
		private Collision2D _lastCollider2D;
		private RaycastHit2D _hit;
		private Vector2 _size;
		private bool _hitOthers;
		private float timer;
		private bool _isExtraBall;
		private float _speedSlow;
		/// <summary>
		/// Negative means not yet computed; FixPosition or FixPosition_Ipad sets it on first use,
		/// and whichever runs first fixes the value for both.
		/// </summary>
		private float wallOffsetValue = -1;
		/// <summary>
		/// Last block hit; cleared by wall bounces, pickups and RestData so the same block can then
		/// count as a new hit.
		/// </summary>
		private Model_CellCore _lastHitBlock;
		private Vector3 _lastHitDirection;
		private Vector3 _lastHitPosition;
		private int _lastHitTimes;
		private Vector3 _lastHitLastPosition;
		private Collider2D _lastHit;


		/// <summary>
		/// Resets the landed and touched-something flags so a reused ball starts a fresh flight;
		/// extra balls also get the faded tint.
		/// </summary>
		public void InitFly(Vector3 direction, bool isExtraBall = false)
		{
			_hitOthers = false;
			_hitGround = false;
			Direction = direction;
			_isExtraBall = isExtraBall;
			if(_isExtraBall)
			{
				this.GetComponent<Model_BallController>().ExtraBall();
			}
		}

		private void PlayEffect()
		{
			// The effect id comes from the selected ball type, or from the tried-on item while a
			// try-on is active; an id of 0 or below shows nothing.
			int effectId = (int)Utils.currentBallType;
			if(Model_TryOn.instance.hasTryOn && Utils.tryClothID-1 >= 0)
			{
				effectId = Utils.tryClothID;
			}

			if(effectId < 1)
				return;

			if(Time.realtimeSinceStartup - _lastHitEffectSpawn <= 1)
				return;
			_lastHitEffectSpawn = Time.realtimeSinceStartup;

			Effect_Hit effect = GameManager.GetInstance().mPool.Spawn("Effect_Hit").GetComponent<Effect_Hit>();
			effect.transform.SetParent(Model_Background.GetInstance().effectContainer);
			effect.transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,0);
			effect.transform.localScale = Vector3.one;
			effect.ShowEffect();
		}

		private Model_Grid grid;
		private List<Model_CellCore> hitList;
		private Model_CellCore cell;
		private Vector3 a;
		private Vector3 b;
		private Vector3 c;
		/// <summary>
		/// Setting _hitGround stops CheckHit from moving this ball again; the controller then fades
		/// it out and the ball leaves the game's list of active balls.
		/// </summary>
		private void DropThisBall()
		{
			_hitGround = true;
			_controller.ChangeToRigibodyMode(Direction);
			LogicGame.GetInstance().RemoveBallFromList(this);
		}

		private void CheckHit()
		{
			if(_hitGround)
				return;

			// timer counts fixed time since the last block or pickup hit; ChangeNewDirection reads
			// it to detect a stuck ball.
			timer += Time.fixedDeltaTime;
			_speedSlow = Time.fixedDeltaTime * Speed;
			// Direction is not normalised, so its length scales the step: with Speed 1000 and a
			// 0.02 s fixed step, Direction (1,1,0) moves the ball 20 units on each axis.
			_trans.position += Direction * _speedSlow ;

			if(CheckHittedFloor()) 
				return;
			CheckHittedGrid();
			FixPosition();

			lastPosition = new Vector3(_trans.position.x,_trans.position.y,0);
		}

		private bool CheckHittedFloor()
		{
			// The floor is ignored until the ball has bounced off a wall, block or pickup.
			if(!_hitOthers)
				return false;

			if(transform.position.y <= Model_WallController.instance.floorY)
			{
				Model_PlayerController.GetInstance().shootAction.BallLanded(this.transform);
				DropThisBall(); 
				return true;
			}
			return false;
		}

		/// <summary>
		/// Clamps against the wall controller's wall positions, with the margin scaled by screen
		/// width over the design width.
		/// </summary>
		private void FixPosition_Ipad()
		{
			if(wallOffsetValue < 0)
				wallOffsetValue = Screen.width * 1.0f / GameManager.GetInstance().designSize.x;

			Vector3 newPos = _trans.position;
			if(newPos.x <= Model_WallController.instance.leftWallPosition + BlockHitBall.ballSize * wallOffsetValue)
			{
				newPos.x = Model_WallController.instance.leftWallPosition + BlockHitBall.ballSize * wallOffsetValue;
				Direction.x = Mathf.Abs(Direction.x);
				_hitOthers = true;
				_lastHitBlock = null;
			}
			else if(newPos.x > Model_WallController.instance.rightWallPosition - BlockHitBall.ballSize * wallOffsetValue)
			{
				newPos.x = Model_WallController.instance.rightWallPosition - BlockHitBall.ballSize * wallOffsetValue;
				Direction.x = -1 * Mathf.Abs(Direction.x);
				_hitOthers = true;
				_lastHitBlock = null;
			}

			if(newPos.y >= Model_WallController.instance.topWallPosition - BlockHitBall.ballSize*wallOffsetValue)
			{
				newPos.y = Model_WallController.instance.topWallPosition - BlockHitBall.ballSize*wallOffsetValue;
				Direction.y = -1 * Mathf.Abs(Direction.y);

				_hitOthers = true;
				_lastHitBlock = null;
			}
			_trans.position = newPos;
		}


		/// <summary>
		/// Keeps the ball inside the screen edges and below topWallPoint with a margin of ballSize
		/// plus wallOffsetValue; on a 1080-wide screen wallOffsetValue is 20*1080/720 = 30.
		/// </summary>
		private void FixPosition()
		{
			if(wallOffsetValue < 0)
				wallOffsetValue = 20*Screen.width/720.0f;

			Vector3 newPos = _trans.position;
			// Each bounce sets the sign with Abs instead of flipping it, so a ball still past the
			// wall on the next step is not sent back into it.
			if(newPos.x <= BlockHitBall.ballSize + wallOffsetValue)
			{
				newPos.x = BlockHitBall.ballSize + wallOffsetValue ;
				Direction.x = Mathf.Abs(Direction.x);
				_hitOthers = true;
				_lastHitBlock = null;
			}
			else if(newPos.x > Screen.width - BlockHitBall.ballSize - wallOffsetValue)
			{
				newPos.x = Screen.width - BlockHitBall.ballSize- wallOffsetValue;
				Direction.x = -1 * Mathf.Abs(Direction.x);
				_hitOthers = true;
				_lastHitBlock = null;
			}

			if(newPos.y >= Model_WallController.instance.topWallPoint - BlockHitBall.ballSize - wallOffsetValue)
			{
				newPos.y = Model_WallController.instance.topWallPoint - BlockHitBall.ballSize- wallOffsetValue;
				Direction.y = -1 * Mathf.Abs(Direction.y);

				_hitOthers = true;
				_lastHitBlock = null;
			}
			_trans.position = newPos;
		}
		private void CheckHittedGrid ()
		{			
			if(grid == null)
				grid = Model_Grid.instance;
			
			if(grid == null)
				return;
			
			hitList = BlockHitBall.CheckHit(grid, transform.position, ((RectTransform)transform).sizeDelta );

			int hitCount = hitList.Count;
			// If nothing overlaps now, it tests one step further ahead so a fast ball does not
			// pass a block between steps.
			if(hitCount <=0 )
			{
				Vector3 newPos = transform.position + Direction * _speedSlow;
				hitList = BlockHitBall.CheckHit(grid, newPos, ((RectTransform)transform).sizeDelta );
				hitCount = hitList.Count;
			}

			if(hitCount > 0)
			{
				// Only the first normal or iron cell in the list is resolved per step (the loop
				// breaks after it); pickups listed before it are all collected.
				for(int i= 0; i< hitCount; i++)
				{
					cell = hitList[i];

					if(cell.type == HitType.normal || cell.type == HitType.iron)
					{
						bool foundIt = false;
						float deltaSpeed = _speedSlow / 1f;
						// Walks forward from lastPosition at most three steps and stops one step
						// before the first position overlapping the cell: if last+2d overlaps, the
						// ball ends at last+1d; if none of last+1d to last+3d overlaps, it ends at
						// last+3d.
						int times = 3;

						Vector3 newPos =lastPosition + Direction * deltaSpeed;
						while(!foundIt)
						{
							if(HitTest.CheckHitRect(cell.transform.position, BlockHitBall.blockSize, newPos
								, BlockHitBall.ballSize))
							{
								newPos -= Direction * deltaSpeed;
								break;
							}
							else
							{
								newPos += Direction * deltaSpeed;
								times--;
								if(times <= 0)
								{
									newPos -= Direction * deltaSpeed;
									break;
								}
							}
						}
						_trans.position = newPos;

						// A new block always counts as a hit; the same block counts again only if
						// the ball has moved more than 10 units on some axis since the recorded
						// hit.
						if(_lastHitBlock == null || _lastHitBlock != cell)
						{
							_lastHitBlock = cell;
							_lastHitDirection = Direction;
							_lastHitPosition = _trans.position;
							_lastHitLastPosition = lastPosition;
							_lastHitTimes = 1;

							HitBlock(cell);
						}
						else 
						{
							if(Mathf.Abs(_lastHitPosition.x -_trans.position.x)  <= 10)
							{
								if(Mathf.Abs(_lastHitPosition.y -_trans.position.y) <= 10)
								{
									// Still pressed against the same block: back the ball off and
									// turn it without damaging the block again.
									_trans.position = lastPosition - Direction * deltaSpeed;
									ChangeNewDirection(cell.transform.position);
									_lastHitTimes ++;
								}
								else
								{
									HitBlock(cell);
								}
							}
							else 
							{
								HitBlock(cell);
							}
						}

						break;
					}
					else if(cell.type == HitType.coin || cell.type == HitType.addBall)
					{
						// Pickups do not bounce the ball; clearing _lastHitBlock lets the next
						// block contact count as a hit even if it is the previous block.
						_lastHitBlock = null;
						_hitOthers = true;
						cell.IsHittedCanRemove();

						PlaySound(HitType.coin);
						PlayEffect();

						timer = 0;
						// An extra ball is dropped on its first pickup and stops scanning the
						// remaining cells.
						if(_isExtraBall == true)
						{
							DropThisBall();
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// An extra ball deals one hit and then drops; every hit resets the stuck timer.
		/// </summary>
		private void HitBlock(Model_CellCore hitCell)
		{
			ChangeNewDirection(hitCell.transform.position);

			_hitOthers = true;
			hitCell.IsHittedCanRemove();

			PlaySound(HitType.brick);
			PlayEffect();

			if(_isExtraBall == true)
			{
				DropThisBall();
			}

			timer = 0;
		}

		private void ChangeNewDirection(Vector3 cellPosition)
		{
			Vector3 offset = Vector3.zero;
			// If no hit has happened for TIME_TO_CONSIDER_BEING_STUCK seconds, a small downward
			// offset is added to break a repeating path.
			if(timer >= Utils.TIME_TO_CONSIDER_BEING_STUCK)
			{
				timer = 0;
				offset = baseOffsetDirection;
			}

			Vector3 oldDirection = new Vector3(Direction.x, Direction.y, Direction.z);
			// Nothing in this class assigns _hit, so its normal stays zero and Reflect returns
			// Direction unchanged; the face tests below produce the bounce.
			Direction = Vector3.Reflect(Direction, _hit.normal) + offset;
			// If the ball has not moved since the recorded hit, it is pushed back from
			// lastPosition along the new direction by half a fixed step.
			if(_lastHitPosition == _trans.position)
			{
				_trans.position = lastPosition - Direction * Time.fixedDeltaTime * 0.5f;
			}
			float x = _trans.position.x;
			float y = _trans.position.y;


			// Block edges come from its centre and blockSize; top holds the smaller y and bottom
			// the larger.
			float left = cellPosition.x - BlockHitBall.blockSize * 0.5f;
			float right = cellPosition.x + BlockHitBall.blockSize * 0.5f;
			float top = cellPosition.y - BlockHitBall.blockSize * 0.5f;
			float bottom = cellPosition.y + BlockHitBall.blockSize * 0.5f;

			// A ball within the block's x span hit a horizontal face, so y flips: Direction (1,
			// 0.1) becomes (1, -0.1), and since |y| <= 0.2 it gets 0.5 more away from the face,
			// giving (1, -0.6) on the top side.
			if(x < right && x > left)
			{
				Direction.y *= -1;
				if(Mathf.Abs(Direction.y) <= 0.2f)
				{
					if(y <= top)
						Direction += Vector3.down * 0.5f;
					else
						Direction += Vector3.up* 0.5f;
				}
			}
			else if(y < bottom && y > top)
			{
				// Within the y span the ball hit a vertical face, so x flips, with the same 0.5
				// push when |x| is small.
				Direction.x *= -1;
				if(Mathf.Abs(Direction.x) <= 0.2f)
				{
					if(x <= left)
						Direction += Vector3.left * 0.5f;
					else
						Direction += Vector3.right* 0.5f;
				}
			}
			else
			{
				// Outside both spans the ball is at a corner: a 100-unit right triangle beside the
				// corner decides which component flips, and the 0.5 push keeps that component from
				// staying near zero.
				if(y <= top && x <= left)
				{
					a = cellPosition;
					a.x = left;
					a.y = top;

					b = cellPosition;
					b.x = left - 100;
					b.y = top - 100;

					c = cellPosition;
					c.x = left - 100;
					c.y = top;

					if(HitTest.CheckPointInTriangle(_trans.position, a,b,c))
					{
						Direction.x *= -1;
						if(Mathf.Abs(Direction.x) <= 0.2f)
						{
							Direction += Vector3.left* 0.5f;
						}
					}
					else
					{
						Direction.y *= -1;
						if(Mathf.Abs(Direction.y) <= 0.2f)
						{
							Direction += Vector3.down * 0.5f;
						}
					}
				}
				else if(y <= top && x >= right)
				{
					a = cellPosition;
					a.x = right;
					a.y = top;

					b = cellPosition;
					b.x = right + 100;
					b.y = top;

					c = cellPosition;
					c.x = right + 100;
					c.y = top - 100;

					if(HitTest.CheckPointInTriangle(_trans.position, a,b,c))
					{
						Direction.x *= -1;
						if(Mathf.Abs(Direction.x) <= 0.2f)
						{
							Direction += Vector3.right * 0.5f;
						}
					}
					else
					{
						Direction.y *= -1;
						if(Mathf.Abs(Direction.y) <= 0.2f)
						{
							Direction += Vector3.down* 0.5f;
						}
					}
				}
				else if(y >= bottom && x <= left)
				{
					a = cellPosition;
					a.x = left;
					a.y = bottom;

					b = cellPosition;
					b.x = left - 100;
					b.y = bottom + 100;

					c = cellPosition;
					c.x = left;
					c.y = bottom + 100;

					if(HitTest.CheckPointInTriangle(_trans.position, a,b,c))
					{
						Direction.y *= -1;
						if(Mathf.Abs(Direction.y) <= 0.2f)
						{
							Direction += Vector3.up* 0.5f;
						}
					}
					else
					{
						Direction.x *= -1;
						if(Mathf.Abs(Direction.x) <= 0.2f)
						{
							Direction += Vector3.left * 0.5f;
						}
					}
				}
				else if(y >= bottom && x >= right)
				{
					a = cellPosition;
					a.x = right;
					a.y = bottom;

					b = cellPosition;
					b.x = right;
					b.y = bottom + 100;

					c = cellPosition;
					c.x = right + 100;
					c.y = bottom + 100;

					if(HitTest.CheckPointInTriangle(_trans.position, a,b,c))
					{
						Direction.y *= -1;
						if(Mathf.Abs(Direction.y) <= 0.2f)
						{
							Direction += Vector3.up * 0.5f;
						}
					}
					else
					{
						Direction.x *= -1;
						if(Mathf.Abs(Direction.x) <= 0.2f)
						{
							Direction += Vector3.right * 0.5f;
						}
					}
				}

				// A turn of 8 degrees or less, or 152 or more, would leave the ball nearly on its
				// old line or send it straight back, so it is rotated 90 degrees about z, with the
				// sign set by the corner.
				float goc = Mathf.Abs(Vector3.Angle(oldDirection, Direction));

				if(goc >= 152 || goc <= 8)
				{
					if(y <= top && x <= left)
					{
						Direction = V3RotateAround(Direction,new Vector3(0,0,1), 90);
					}
					else if(y <= top && x >= right)
					{
						Direction = V3RotateAround(Direction,new Vector3(0,0,1), -90);
					}
					else if(y >= bottom && x <= left)
					{
						Direction = V3RotateAround(Direction,new Vector3(0,0,1), -90);
					}
					else if(y >= bottom && x >= right)
					{
						Direction = V3RotateAround(Direction,new Vector3(0,0,1), 90);
					}
				}
			}
		}

		public Vector3 V3RotateAround(Vector3 source,Vector3 axis,float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			return q * source;
		}
		private void Awake()
		{
			_trans = transform;
			// The int cast drops any fraction of the speed constant; the result scales with screen
			// width against 720, so a constant of 5 on a 1440-wide screen gives 100*5*1440/720 =
			// 1000 units per second.
			Speed = 100f * (int)Utils.VALUE_SPEED_BALL * Screen.width / 720f;

			SpeedValue = Speed;

			// Clips set in the inspector take precedence; only missing ones are loaded from
			// Resources.
			if(hitPickable == null)
				hitPickable = Resources.Load<AudioClip>("ballXSounds/hitCoin");

			if(hitBrick == null)
				hitBrick = Resources.Load<AudioClip>("ballXSounds/HitBox");
			
			_controller = GetComponent<Model_BallController>();
			_size = ((RectTransform)_trans).sizeDelta;
		}


		private void PlaySound(HitType type)
		{
			// Pickups use Play, bricks and walls use PlayLimit; other types stay silent.
			switch(type)
			{
			case HitType.addBall:
				SoundManager.GetInstance().Play(hitPickable);
				break;
			case HitType.coin:
				SoundManager.GetInstance().Play(hitPickable);
				break;
			case  HitType.brick:
				SoundManager.GetInstance().PlayLimit(hitBrick);
				break;
			case HitType.wall:
				SoundManager.GetInstance().PlayLimit(hitBrick);
				break;
			}
		}
		private void FixedUpdate()
		{
			CheckHit();
		}

		/// <summary>
		/// Resetting on both enable and disable means a reused ball never carries a stale stuck
		/// timer or last block.
		/// </summary>
		private void OnEnable()
		{
			RestData();
		}

		private void OnDisable()
		{
			RestData();
		}

		public void RestData()
		{
			timer = 0f;
			_lastHitBlock = null;
		}
	}
}
