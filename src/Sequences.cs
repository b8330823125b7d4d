/*
 * Builds one two-second DOTween sequence on target: a rise and a turn together, then a squash,
 * with a 4-unit sideways move spanning both, all played forward and back four times.
 */
using UnityEngine;
using DG.Tweening;
public class Sequences: MonoBehaviour {

	/// <summary>
	/// Must be set in the Inspector before Start runs.
	/// </summary>
	public Transform target;

	// Use this for initialization
	void Start () {
	
		// Create a sequence
		Sequence mySequence = DOTween.Sequence();
		// Add a movement tween at the beginning
		mySequence.Append( target.DOMoveY(2, 1) );
		// Add a rotation tween that plays together with the previous one
		mySequence.Join( target.DORotate(new Vector3(0,135,0), 1 ) );
		// Add a scale tween after the previous ones
		mySequence.Append( target.DOScaleY(0.2f, 1) );
		// Insert a relative movement tween at the start that lasts the whole Sequence
		mySequence.Insert( 0, target.DOMoveX(4, mySequence.Duration() ).SetRelative() );
		// Loop the entire sequence 4 times, back and forth
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
