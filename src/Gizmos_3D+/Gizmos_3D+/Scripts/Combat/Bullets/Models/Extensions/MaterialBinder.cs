/*
 * Links a physic material to a hit type, an effect id and a display name. All of them are set in
 * the Inspector and exposed read-only.
 */
using CyreLor.ATTRIBUTES;
using CyreLor.UI;
using UnityEngine;

namespace CyreLor
{
    [System.Serializable]
    public class MaterialBinder
    {
        [SerializeField] private string name = "";
        [SerializeField] private PhysicMaterial material;
        [SerializeField] private HitType hit;
        public HitType Hit{get{return hit;}}
        [SerializeField, EffectSelector] private int id;
        public int ID { get { return id; } }
        public string Name{get{return name;}}
        public PhysicMaterial Material{get{return material;}}
    }
}
