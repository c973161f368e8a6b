/*
 * The scene-wide store of hideout prefabs. In Awake it registers in StaticContainer and sorts its
 * Hideout entries by size, keeping only those whose theme is one of the current map's themes or
 * MapTheme.Any. Spawners register into numbered groups in Start. On a spawn request, a grouped
 * spawner is refused when its group cannot spawn; otherwise a random hideout of the spawner's
 * chosen size is created through the base container's Instantiate by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor.SCENE
{
    public class Hideouts : ResourcesContainer, IHideouts
    {
        [SerializeField] protected Hideout[] hideouts;
        [SerializeField] protected List<HideoutsGroup> groups;
        private List<ISubscriber> subscribers = new List<ISubscriber>();

        private List<MapTheme> themes;
        private Dictionary<HideoutSize, List<Hideout>> sortedHideouts;

        // =======================================================================================

        public string Description
        {
            get => "[Hideouts] " + name;
            set => name = value;
        }

        public List<ISubscriber> Subscribers
        {
            get
            {
                if (subscribers == null)
                    subscribers = new List<ISubscriber>();

                return subscribers;
            }
        }
        public void AddSubscriber (ISubscriber subscriber)
        {
            if (subscribers.Contains(subscriber))
                return;

            subscribers.Add(subscriber);
        }
        public void RemoveSubscriber (ISubscriber observer)
        {
            subscribers.Remove(observer);
        }
        public void Event (Message type, params System.Object[] parameters)
        {
            for (int i = 0; i < subscribers.Count; i++)
                subscribers[i].Reaction(type, parameters);
        }
        public virtual void Reaction(Message message, params System.Object[] parameters)
        {

        }

        public bool IsEmpty => false;
        public StaticType StaticType => StaticType.Hideouts;
        public void SaveInstance()
        {
            StaticContainer.Set(StaticType, this);
        }
        public void DeleteInstance()
        {
            StaticContainer.Set(StaticType, null);
        }

        /// <summary>
        /// The base ResourcesContainer works from this array, which is how hideout ids become
        /// objects in Instantiate.
        /// </summary>
        protected override IResource[] GetResources() => hideouts;

        void Awake()
        {
            SaveInstance();
            Init();
        }

        void OnDestroy()
        {
            DeleteInstance();
        }

        private void Init()
        {
            sortedHideouts = new Dictionary<HideoutSize, List<Hideout>>();
            // The scene manager's current map must be set before this Awake runs, because themes
            // are read only here.
            themes = StaticType.SceneManager.Instance<ISceneManager>().CurrentMap.Themes;
            for (int i = 0; i < hideouts.Length; i++)
            {
                Hideout hideout = hideouts[i];
                if(themes.Contains(hideout.theme) || hideout.theme == MapTheme.Any)
                {
                    List<Hideout> temp = null;
                    // The size bucket is created on first use, so sizes with no matching hideout
                    // have no key at all.
                    if(!sortedHideouts.TryGetValue(hideout.size, out temp))
                        sortedHideouts.Add(hideout.size, temp = new List<Hideout>());
                    temp.Add(hideout);
                }
            }
        }

        public void AddSpawnerToGroup(IHideoutSpawner spawner)
        {
            if (spawner.Group == -1) return;

            if(groups == null)
                groups = new List<HideoutsGroup>();

            // The list grows with empty groups until the index exists. With one group and a
            // spawner in group 3, three groups are added, giving four.
            while (groups.Count <= spawner.Group)
                groups.Add(new HideoutsGroup());

            groups[spawner.Group].AddSpawner(spawner);
        }
        public GameObject Instantiate(IHideoutSpawner spawner)
        {
            // A spawner with group -1 skips the group check entirely.
            if (spawner.Group >= 0 && !groups[spawner.Group].CanSpawn)
            {
                return null;
            }

            List<Hideout> currentHideouts = null;
            // Returns null when the randomly chosen size has no hideout matching the map's themes.
            if (!sortedHideouts.TryGetValue(spawner.RandomSize, out currentHideouts))
                return null;

            int id = currentHideouts.RandomElement().id;
            // Resolves to the base container's overload, which creates the resource with this id
            // at the given position and rotation.
            return Instantiate(id, spawner.Position, spawner.Rotation);
        }

        private void OnDrawGizmos()
        {
            if (groups == null) return;

            // Each group draws its own gizmos.
            for (int i = 0; i < groups.Count; i++)
                groups[i].Draw();
        }
    }
}
