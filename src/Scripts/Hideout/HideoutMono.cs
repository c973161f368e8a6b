/*
 * A MonoBehaviour with no fields and no behaviour of its own.
 */
namespace CyreLor.SCENE {

	using UnityEngine;

	public class HideoutMono: MonoBehaviour {
	}
}
