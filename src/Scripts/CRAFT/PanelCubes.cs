/*
 * Fills a toggle group with one cube item per entry in the cube list when the panel starts.
 * Nothing is built if that list is missing.
 */
using CyreLor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.CRAFT
{
    public class PanelCubes : UIBase
    {
        [SerializeField] private Transform root;
        [SerializeField] private ToggleGroup toggleGroup;

        private DataCubes cubes;

        private void Start()
        {
            cubes = ExtensionsBase.GetDatas<DataCubes>(ReferenceType.Cubes);
            if (cubes != null)
            {
                foreach (var item in cubes.Items)
                {
                    // Sharing one toggle group lets at most one cube be selected at a time.
                    ExtensionMethods.Create(UIItemType.ItemCube, root, item, toggleGroup);
                }
            }
        }
    }
}
