/*
 * Spawns random models from an asset bundle at the active children of a named scene object.
 * Messages from the UI, the units container and the scene manager drive it. A SetPage for
 * Page.Base loads the bundle's GameObjects once per instance, and any configured spawn message
 * starts a spawn pass on the next frame. Each active spawn point independently gets a random model
 * with the configured chance, and subclasses decide how a spawned model is prepared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    public class GameObjectsLoader : MonoBehaviour,
        ISubscriber
    {
        [SerializeField]
        private AssetBundleType assetBundleType;

        [SerializeField]
        private string spawnsParentName = "";

        /// <summary>
        /// This is the chance per spawn point, compared against Random.Range(0, 1f); a value of 1
        /// spawns at every point.
        /// </summary>
        [SerializeField]
        private float probability = .5f;

        [SerializeField]
        private List<Message> spawnMessages = new List<Message>() { Message.LevelLoaded, Message.HeroChase };

        /// <summary>
        /// Holds the models loaded from the bundle and stays null until the first Base page
        /// triggers Load.
        /// </summary>
        private List<GameObject> container;
        private List<GameObject> spawners;
        /// <summary>
        /// Guards Load so the bundle is read only on the first Base page.
        /// </summary>
        private bool loaded;

        public virtual string Description
        {
            get
            {
                return "[GameObjectsLoader] " + name;
            }
            set
            {
                name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            if (spawnMessages.Contains(message))
            {
                StartCoroutine(SpawnRoutine());
            }

            if (message == Message.SetPage)
            {
                Page page = parameters.Get<Page>(0);

                if (page == Page.Base)
                {
                    if (loaded)
                    {
                        return;
                    }

                    loaded = true;
                    Load();
                }
            }
        }

        /// <summary>
        /// Subscribing in Start lets Reaction receive messages from these three sources, and
        /// OnDestroy removes the same three.
        /// </summary>
        private void Start()
        {
            StaticType.UI.AddSubscriber(this);
            StaticType.UnitsContainer.AddSubscriber(this);
            StaticType.SceneManager.AddSubscriber(this);
        }

        protected virtual void OnDestroy()
        {
            StaticType.UI.RemoveSubscriber(this);
            StaticType.UnitsContainer.RemoveSubscriber(this);
            StaticType.SceneManager.RemoveSubscriber(this);
        }

        protected List<GameObject> Container
        {
            get
            {
                return this.container;
            }
        }

        protected virtual void Load()
        {
            this.container = new List<GameObject>(StaticType.AssetBundlesLoader.Instance<IAssetBundlesLoader>().GetAll<GameObject>(assetBundleType));
        }

        public GameObject GetRandomSpawn()
        {
            FindSpawns();
            return spawners.RandomElement();
        }

        /// <summary>
        /// The list is rebuilt on every call from the parent's direct children whose own active
        /// flag is set. A missing parent leaves it empty.
        /// </summary>
        protected virtual void FindSpawns()
        {
            spawners = new List<GameObject>();

            GameObject parent = GameObject.Find(spawnsParentName);
            if (parent == null)
            {
                return;
            }

            foreach (Transform child in parent.transform)
            {
                if(child.gameObject.activeSelf)
                spawners.Add(child.gameObject);
            }
        }

        /// <summary>
        /// With probability 0.5, a roll of 0.3 spawns and a roll of 0.7 skips. Each point rolls
        /// separately, so three points yield anywhere from zero to three models.
        /// </summary>
        protected virtual void Spawn()
        {
            FindSpawns();

            if (spawners.Count == 0)
            {
                return;
            }

            for (int i = 0; i < spawners.Count; i++)
            {
                if (!(Random.Range(0, 1f) > probability))
                {
                    PrepareModelToSpawn(InstantiateModel(Container.RandomElement(), spawners[i].transform));
                }
            }
        }

        public virtual void PrepareModelToSpawn(GameObject model)
        {

        }

        /// <summary>
        /// An index of -1 returns null, and an index past the end is logged and falls back to 0.
        /// For example, index 5 with three models instantiates the first.
        /// </summary>
        protected virtual GameObject InstantiateModel(int index, Transform parent, List<GameObject> container)
        {
            if (index == -1)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}'", index);
                return null;
            }

            if (index >= container.Count)
            {
                Debug.LogErrorFormat(this, "Try to choose incorrect unit model '{0}/{1}'", index, container.Count);
                index = 0;
            }

            return InstantiateModel(container[index], parent);
        }

        /// <summary>
        /// Places the copy at the spawn point's world position and rotation without parenting it,
        /// copies only the local scale, and renames it to drop Unity's "(Clone)" suffix.
        /// </summary>
        protected virtual GameObject InstantiateModel(GameObject resourse, Transform parent)
        {
            var asset = Instantiate(resourse, parent.position, parent.rotation);
            asset.transform.localScale = parent.localScale;
            asset.name = resourse.name;

            Debug.LogFormat(asset, "[{0}] instantiated asset", resourse.ToString().FormatString("color:yellow"));

            return asset;
        }

        /// <summary>
        /// Defers Spawn by one frame, so it runs after the message dispatch that started it rather
        /// than inside it.
        /// </summary>
        private IEnumerator SpawnRoutine()
        {
            yield return null;
            Spawn();
        }
    }
}
