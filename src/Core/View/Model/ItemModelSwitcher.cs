/*
 * Attaches equipment items to a character by swapping skins. A request names a weapon slot, which
 * is mapped to a customize type. The previous item of that type is destroyed, and a new prefab is
 * loaded and instantiated under the matching ItemPoint. Its mesh, texture and bones are then
 * copied onto the point's own SkinnedMeshRenderer. Bones are matched by name under root and cached
 * across calls.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace CyreLor
{
    public class ItemModelSwitcher : ModelSwitcher
    {
        /// <summary>
        /// ItemPoints found under this object, keyed by type. A non-null value also marks that Init
        /// has run.
        /// </summary>
        private Dictionary<CustomizeType, ItemPoint> points;
        /// <summary>
        /// Current item instance per type. InstantiateModel fills it and SetModel reads it back.
        /// </summary>
        private Dictionary<CustomizeType, ModelItem> itemsByType;
        /// <summary>
        /// Bone lookup by name, filled on demand and kept for later swaps, so each bone name is
        /// searched under root at most once.
        /// </summary>
        private Dictionary<string, Transform> bonesByName;

        private void Init()
        {
            if (points != null)
            {
                return;
            }
            points = new Dictionary<CustomizeType, ItemPoint>();
            itemsByType = new Dictionary<CustomizeType, ModelItem>();

            // Get all item points
            var itemPoints = GetComponentsInChildren<ItemPoint>();
            for (int i = 0; i < itemPoints.Length; i++)
            {
                // Dictionary.Add throws if two child points share a type.
                points.Add(itemPoints[i].Type, itemPoints[i]);
            }
        }

        protected override Model SetModel(params object[] parameters)
        {
            var type = parameters.Get<CustomizeType>(0);
            var slot = parameters.Get<WeaponSlot>(0);
            // The type actually used comes from the slot's ToType(). None means nothing is
            // attached.
            type = slot.ToType();
            if (type == CustomizeType.None)
            {
                return null;
            }

            // Clear old item
            ModelItem oldItem = null;
            // itemsByType is null until the first instantiation runs Init, hence the null check.
            if (itemsByType != null && itemsByType.TryGetValue(type, out oldItem))
            {
                oldItem.DestroySelf();
                itemsByType.Remove(type);
            }
            
            // Instantiate new item
            if (base.SetModel(parameters) == null)
            {
                return null;
            }

            // Get clone skin to localPlayer
            ModelItem model = null;
            // The new instance is fetched by the slot-derived type. A prefab whose CustomizeType
            // differs from that type is not found here, and null is returned.
            if (!itemsByType.TryGetValue(type, out model))
            {
                return null;
            }

            // Get local player point 
            ItemPoint point = null;
            if (points == null || !points.TryGetValue(type, out point))
            {
                return null;
            }

            // Set skin
            point.Skin.sharedMesh = model.Skin.sharedMesh;
            // Assigning through material gives the point's renderer its own material copy, so the
            // texture change stays on this point.
            point.Skin.material.mainTexture = model.Skin.sharedMaterial.mainTexture;

            // Repair bones
            Transform[] npc_bones = new Transform[model.Skin.bones.Length];
            if (bonesByName == null)
            {
                bonesByName = new Dictionary<string, Transform>();
            }
            for (int i = 0; i < model.Skin.bones.Length; ++i)
            {
                if (model.Skin.bones[i] == null)
                {
                    continue;
                }
                
                // Find transform
                Transform bone = null;
                string boneName = model.Skin.bones[i].name;
                if (!bonesByName.TryGetValue(boneName, out bone))
                {
                    bone = root.FindRecursively(boneName);
                    // Whatever FindRecursively returns is cached, so a later item using the same
                    // bone name reuses it without searching.
                    bonesByName[boneName] = bone;
                }
                npc_bones[i] = bone;
            }

            point.Skin.bones = npc_bones;
            return model;
        }

        protected override Model InstantiateModel(Model model)
        {
            Init();

            // The prefab must be a ModelItem or the cast throws.
            ModelItem instance = (ModelItem)Instantiate(model);

            ItemPoint point = null;
            Transform parentTransform = transform;
            if (points.TryGetValue(instance.CustomizeType, out point))
            {
                parentTransform = point.transform;
            } else
            {
                // Without a matching point the instance is logged and null is returned, but the
                // instance is neither destroyed nor stored.
                Debug.LogError(name + " ItemPoint '" + instance.CustomizeType + "' was not found!", this);
                return null;
            }

            // Save reference
            itemsByType[instance.CustomizeType] = instance;
            
            // Link bones 
            if (instance.Skin != null)
            {
                instance.Skin.rootBone = point.RootBone;
            }
            // Parenting with false keeps the prefab's local position, rotation and scale relative
            // to the point.
            instance.transform.SetParent(parentTransform, false);

            return instance;
        }
    }
}
