/*
 * A scene marker where a hideout may appear. In Start it registers with the Hideouts container,
 * which groups it by its group number. When it gets Message.Spawn it passes a probability check
 * and asks Hideouts to instantiate a hideout at its position and rotation, with a size picked from
 * its list. In the editor it draws a cube sized by the largest hideout size it lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyreLor.SCENE
{
    public class HideoutSpawner : MonoBehaviour, ISubscriber, IHideoutSpawner
    {
        /// <summary>
        /// -1 means no group; the spawner is not registered with any group and no group limit
        /// applies.
        /// </summary>
        [SerializeField] private int group = -1;
        [SerializeField] private List<HideoutSize> sizes = new List<HideoutSize> { HideoutSize.Small };
        [SerializeField] private float probability = 0.3f;
        
        [SerializeField] private MapTheme theme;
        [SerializeField] private Color gizmosColor = new Color(.5f, 0, 0);

        // =======================================================================================

        public Color GizmosColor => gizmosColor;

        public string Description
        {
            get => name;
            set => name = value;
        }

        public void Reaction(Message type, params System.Object[] parameters)
        {
            if (type == Message.Spawn)
                Spawn();
        }

        public int Group => group;
        /// <summary>
        /// Evaluated on each read, so Hideouts gets a new random pick every time it asks.
        /// </summary>
        public HideoutSize RandomSize => sizes.RandomElement();
        public Vector3 Position => transform.position;
        public Quaternion Rotation => transform.rotation;

        // =======================================================================================

        void Start()
        {
            // Hideouts must already have saved its instance in StaticContainer, which its Awake
            // does before any Start runs.
            StaticType.Hideouts.Instance<IHideouts>().AddSpawnerToGroup(this);
        }
        void Spawn()
        {
            // Spawns when the roll is at most probability, so 0.3 spawns on about three rolls in
            // ten.
            if (Random.Range(0f, 1f) > probability) return;

            GameObject result = StaticType.Hideouts.Instance<IHideouts>().Instantiate(this);

            if(result != null)
                result.transform.SetParent(transform.parent);
        }
        void OnDrawGizmos()
        {
            Gizmos.color = gizmosColor;
            // The largest listed size sets the footprint: Big 4.5, Medium 3 and otherwise 1.5. The
            // half-unit lift puts the 1-unit-tall cube on the spawner's position.
            float size = sizes.Contains(HideoutSize.Big) ? 4.5f : sizes.Contains(HideoutSize.Medium) ? 3.0f : 1.5f;
            Gizmos.DrawCube(transform.position + Vector3.up * 0.5f, new Vector3(size, 1f, size));
        }
    }
}
