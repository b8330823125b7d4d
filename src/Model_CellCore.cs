/*
 * Base for grid cells: stores the hit type, grid row, column and life. By default a hit always
 * allows removal and life changes do nothing; subclasses override both.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public abstract class Model_CellCore : MonoBehaviour {

	public TalroDor.BallX.HitType type;
	public int row;
	public int column;
	public int life;

	public virtual void SetLife(int value)
	{
	
	}
	public virtual int currentLife
	{
		set
		{
		}
		get
		{
			return life;
		}
	}
	public virtual bool IsHittedCanRemove()
	{
		return true;
	}

	protected virtual void Shake(Transform transform)
	{
		transform.localScale = Vector3.one * 0.8f;
		transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack).SetUpdate(true);
	}

	public virtual void AddLife(int value)
	{
		
	}
	/// <summary>
	/// Reuses the image's MyButton or adds one; a null sound keeps the existing click sound.
	/// </summary>
	protected MyButton ActiveButton(Image image, AudioClip sound = null)
	{
		MyButton result = image.GetComponent<MyButton>();
		if(result == null)
		{
			result = image.gameObject.AddComponent<MyButton>();
		}
		if(sound != null)
		{
			result.mClickSound = sound;
		}
		return result;
	}
}
