/*
 * Builds AI Action objects, either through static helpers that construct a concrete action
 * directly or through CreateAction. CreateAction forwards loose arguments to the live factory
 * component's virtual Create. The component keeps itself across scene loads and stores itself in a
 * static field, so a subclass placed in the scene can override Create.
 */
using UnityEngine;

namespace CyreLor.BOTS
{
    public class ActionsFactory : MonoBehaviour
    {
        /// <summary>
        /// Set by each Awake, so the last factory to wake is the one CreateAction uses.
        /// </summary>
        protected static ActionsFactory instance;

        void Awake()
        {
            DontDestroyOnLoad(this);
            instance = this;
        }

        public static Action CreateAction(params object[] parameters)
        {
            // Before any factory has woken, no action can be built and callers receive null.
            if (instance == null)
                return null;
            return instance.Create(parameters);
        }

        public static Action CreateFollow(PController pController, AI ai, float time)
        {
            return new FollowPController(pController, ai, time);
        }

        public static Action CreateFollow(Transform transform, AI ai, float time)
        {
            return new Follow(transform, ai, time);
        }

        /// <summary>
        /// The arguments are reordered to match the Search constructor: time, ai, then enemy.
        /// </summary>
        public static Action CreateSearch(bool enemy, float time, AI ai)
        {
            return new Search(time, ai, enemy);
        }

        protected virtual Action Create(params object[] parameters)
        {
            switch (parameters.Get<AIAction>(0))
            {

                case AIAction.None:
                    return null;
                case AIAction.Follow:
                    return new Follow(parameters.Get<Transform>(0), parameters.Get<AI>(0), parameters.Get<float>(0));
                case AIAction.Patrol:
                    return new Patrol(parameters.Get<Way>(0), parameters.Get<AI>(0), parameters.Get<int>(0), parameters.Get<bool>(0));
                case AIAction.Movement:
                    return new Movement(parameters.Get<Vector3>(0), parameters.Get<float>(0), parameters.Get<AI>(0));
                case AIAction.Rest:
                    return new Rest(parameters.Get<float>(0), parameters.Get<AI>(0));
                case AIAction.Search:
                    return new Search(parameters.Get<float>(0), parameters.Get<AI>(0), parameters.Get<bool>(0));
                default:
                    return null;
            }
        }
    }
}
