/*
 * Attachment point that swaps the weapon model. InstantiateModel loads a Model prefab from
 * Models/Weapons/<Subfolder>/<PrefabBase>. Only after the prefab is found does it destroy the
 * previous model, then it instantiates the new one and parents it here using this point's type.
 * The current model is kept in a protected field for subclasses.
 */
using UnityEngine;
using Object = UnityEngine.Object;

namespace CyreLor
{
    public class ModelPoint : MonoBehaviour
    {
        [SerializeField]
        private ModelPointType pointType;

        public ModelPointType Type
        {
            get
            {
                return pointType;
            }
        }

        protected IModel currentModel;
        protected IPrefabEntity entity;

        protected virtual string Path
        {
            get
            {
                return entity.PrefabBase;
            }
        }

        public virtual IModel InstantiateModel(IPrefabEntity prefabEntity)
        {

            // Example: Subfolder "Rifles" with PrefabBase "AK" gives "Models/Weapons/Rifles/AK".
            string path = string.Format("Models/Weapons/{0}/{1}", prefabEntity.Subfolder, prefabEntity.PrefabBase);

            Model model = Resources.Load<Model>(path);
            if (model == null)
            {
                Debug.LogError(name + " path: " + path + " - not found!", this);
                // On a missing prefab the previous model stays attached and null is returned.
                return null;
            }
            if (currentModel != null)
            {
                currentModel.DestroySelf();
            }


            currentModel = Instantiate(model);
            // Parenting passes pointType so the model can attach according to the kind of slot.
            currentModel.SetParent(transform, pointType);

            Debug.Log(name + " path: " + prefabEntity.PrefabBase + " - instantiated!".FormatString("color:cyan"), currentModel.Transform);

            return currentModel;
        }



    }
}
