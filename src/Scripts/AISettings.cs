/*
 * On start, configures the AI of its PController from inspector values. A target adds an
 * Aggression follow action. A way index of 0 or more adds a Calmness patrol that starts at the
 * waypoint nearest this object.
 */
namespace CyreLor.BOTS
{
    using UnityEngine;

    public class AISettings : MonoBehaviour
    {
        [SerializeField]
        int wayIndex = -1;

		[SerializeField]
		AI ai;
		/// <summary>
		/// Reads the AI from PController on every access and caches it in ai, which the action
		/// arrays pass along.
		/// </summary>
		AI AI { get { ai = (AI)GetComponent<PController>().AI; return ai; } }
		[SerializeField]
		Transform target;
		
        void Start()
        {

			if (target != null && AI != null) AI.AddAction(AIStatus.Aggression, ActionsFactory.CreateAction(new object[] { AIAction.Follow, target, ai, -1f}));

            if (wayIndex >= 0)
				SetWay(wayIndex);
        }

		public void SetRandomWay () {
			SetWay(ExtensionsBase.Instance<IWays>(StaticType.Ways).GetRandom());
		}

		public void SetWay(int wayIndex)
		{
			this.wayIndex = wayIndex;
			SetWay(ExtensionsBase.Instance<IWays>(StaticType.Ways).GetByIndex(wayIndex));
		}

		public void SetWay (Way way) {
			if (way != null && AI != null)
				AI.AddAction(AIStatus.Calmness, ActionsFactory.CreateAction(new object[] { AIAction.Patrol, way, ai, way.GetNearIndex(transform.position), false}));
		}
    }
}
