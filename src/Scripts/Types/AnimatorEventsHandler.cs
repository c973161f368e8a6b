/*
 * A state machine behaviour with no overridden callbacks, so attaching it to an Animator state
 * changes nothing.
 */
using UnityEngine;

namespace CyreLor
{
	public class AnimatorEventsHandler : StateMachineBehaviour
	{
	}
}
