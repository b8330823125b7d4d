/*
 * Component that holds one serialized Image reference and has no behavior.
 */
using TalroDor.BallX;
using UnityEngine;
using UnityEngine.UI;

namespace TalroDor.BallX
{
public class Model_TryOnCell : MonoBehaviour {

	[SerializeField]
	private Image btn;
}
}
