/*
 * Attachment point that dresses a skinned mesh with an item. It looks up the item by id and loads
 * its ModelItem prefab from Models/Items/<Slot>/<PrefabBattle>. It then instantiates the prefab
 * under this point and copies the prefab's mesh onto its own Skin. Bones are remapped by name to
 * the hierarchy under the root's "Root" transform, so the item deforms with the character's
 * skeleton.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace CyreLor
{
    public class ItemPoint : ModelPoint
    {
        [SerializeField]
        private CustomizeType type;
        [SerializeField]
        private Transform rootBone;
        [SerializeField]
        private SkinnedMeshRenderer skin;

        

        public Transform RootBone
        {
            get
            {
                return rootBone;
            }

            set
            {
                rootBone = value;
            }
        }

        public SkinnedMeshRenderer Skin
        {
            get
            {
                return skin;
            }

            set
            {
                skin = value;
            }
        }

        public CustomizeType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public void InstantiateModel(int itemID)
        {
            // An id of -1 clears the mesh first; the lookup below still runs with that id.
            if (itemID == -1)
            {
                Skin.sharedMesh = null;
            }
            IWeaponEntity item = StaticType.Entities.Instance<IEntitiesContainer>().GetWeaponByID(itemID);
            if (item != null)
            {
                // Example: Slot "Head" and PrefabBattle "Helmet01" give
                // "Models/Items/Head/Helmet01".
                string path = "Models/Items/" + item.Slot + "/" + item.PrefabBattle;
                ModelItem perf = Resources.Load<ModelItem>(path);

                if (perf == null)
                {
                    Debug.LogError("Item path '" + path + "' is not found!", this);
                    // A missing prefab leaves the current mesh and bones unchanged.
                    return;
                }
                Transform root = transform.root.FindRecursively("Root");

                ModelItem md = Instantiate(perf, transform, false);

                Skin.sharedMesh = md.Skin.sharedMesh;
                root.GetComponentsInChildren<Transform>(true);
                Transform[] array = new Transform[md.Skin.bones.Length];
                for(int i = 0; i < md.Skin.bones.Length; i++)
                {
                    // Each bone is matched by name in this character's hierarchy, so the item
                    // needs bone names that exist under "Root"; a null bone passes a null name.
                    array[i] = root.FindRecursively(md.Skin.bones[i] == null ? null : md.Skin.bones[i].name);
                }
                // The whole array is assigned at once; Unity's bones property takes a new array,
                // and editing the returned one has no effect.
                Skin.bones = array;

                md.SetActive(false);

            }
        }
    }
}
