/*
 * Builds UI items from prefabs in Resources and initializes them with the given parameters. The
 * static Instance creates a persistent factory on first access if none exists. Awake registers any
 * factory object and keeps it across scene loads, and OnDestroy clears the reference. Every Create
 * overload ends in the path-based one, which loads the prefab, instantiates it under the parent,
 * finds the IUIItem and calls Initialize. The typed overloads cast the result.
 */
using UnityEngine;

namespace CyreLor.UI
{
    public class ItemsFactory : MonoBehaviour, IItemsFactory
    {
        public static ItemsFactory Instance
        {
            get
            { 
                if (instance==null)
                {
                    // Adding the component runs Awake, which assigns Instance as well.
                    instance = new GameObject($"{nameof(ItemsFactory)}").AddComponent<ItemsFactory>();
                }

                return instance;
            }
            set
            {

                instance = value;
            }
        }
        static ItemsFactory instance;

        [SerializeField]
        private string pathToItems = "UI/Items";

        private void Awake()
        {
            DontDestroyOnLoad(this);
            // The last factory to wake replaces any earlier reference.
            Instance = this;
        }

        private void OnDestroy()
        {
            // Clears the static reference, so the next access creates a new factory.
            Instance = null;
        }

        public T Create<T>(OptionElement type, Transform parent, params object[] parameters) where T : IUIItem
        {
            // The cast fails at runtime if the prefab's IUIItem is not a T.
            return (T)Create(type, parent, parameters);
        }

        public T Create<T>(UIItemType type, Transform parent, params object[] parameters) where T : IUIItem
        {
            return (T)Create(type, parent, parameters);
        }

        public IUIItem Create(UIItemType type, Transform parent, params object[] parameters)
        {
            // Paths follow pathToItems/ItemType/<enum name>, e.g. UI/Items/ItemType/ItemResource
            // with the default path.
            return Create($"{pathToItems}/{"ItemType"}/{type.ToString()}", parent, parameters);
        }

        public IUIItem Create(OptionElement type, Transform parent, params object[] parameters)
        {
            // Option elements use the fixed root UI/Items rather than pathToItems, e.g.
            // UI/Items/OptionElement/<enum name>.
            return Create($"UI/Items/{"OptionElement"}/{type.ToString()}", parent, parameters);
        }

        public IUIItem Create(string path, Transform parent, params object[] parameters)
        {
            var item = Resources.Load<GameObject>(path);
            // A missing prefab or a prefab without an IUIItem component is logged, and the method
            // returns null.
            if (item == null)
            {
                Debug.LogError($"{name}: Path '{path}' is not found", this);
                return null;
            }

            // Instantiates under the parent, keeping local transform values, then takes the first
            // IUIItem on the root object.
            var element = Instantiate(item, parent, false).GetComponent<IUIItem>();

            if (element == null)
            {
                Debug.LogError($"{name}: Type of 'IItems' in path '{path}' is not found", this);
                return null;
            }

            // Initialize runs before the caller gets the element, so items have their parameters
            // before their own Start runs.
            element.Initialize(parameters);

            return element;
        }
    }
}
