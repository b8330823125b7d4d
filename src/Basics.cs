/*
 * Shows two ways DOTween can tween a position: the DOMove shortcut on cubeA and the generic
 * getter/setter DOTween.To on cubeB, both giving the same endless back-and-forth motion.
 */
using UnityEngine;
using DG.Tweening;
public class Basics : MonoBehaviour {

	
	public Transform cubeA;
	public Transform cubeB;
	
	void Start() 
	{
		// Initialize DOTween with Safe Mode on, logging errors only
		// It's not a problem if called more than once
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		
		// Move cubeA by -2,2,0 and go back to initial position
		cubeA.DOMove(new Vector3(-2, 2, 0), 1)
			.SetRelative()
				.SetLoops(-1, LoopType.Yoyo);
		
		// Move cubeB by -2,2,0 and go back to initial position
		DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1)
			.SetRelative()
				.SetLoops(-1, LoopType.Yoyo);
	}
}
