/*
 * A config entry with an id, a sort order and a reference type. Serialize writes the type as its
 * name string, and Deserealize reads all three fields back with Extract. Data resolves the
 * matching profile data from the type and id on every access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
    /// <summary>
    /// A reference of the game config: id, order and type, and the profile's data made from it
    /// </summary>
    [System.Serializable]
    public abstract class ReferenceBase : IReference
    {
        [SerializeField] private string id = "";
        [SerializeField] private long order;
        [SerializeField] private ReferenceType type;

        public string Id { get { return id; } set { id = value; } }

        public long Order { get { return order; } set { order = value; } }

        public virtual ReferenceType Type { get { return type; } set { type = value; } }

        /// <summary>
        /// Not cached: the data is looked up by type and id each time, so it follows later changes
        /// to either field.
        /// </summary>
        public Data Data { get { return type.GetData<Data>(id); } }
        #region -------------------------------------- JSON ----------------------------------
        public virtual Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object>
            {
                ["id"] = id,
                ["order"] = order,
                ["type"] = type.ToString()
            };
        }

        public virtual void Deserealize(Dictionary<string, object> dictionary)
        {
            // A null dictionary leaves all fields as they were.
            if (dictionary == null) return;

            id = dictionary.Extract<string>("id");
            order = dictionary.Extract<long>("order");
            type = dictionary.Extract<ReferenceType>("type");
        }

        public ReferenceBase() { }

        /// <summary>
        /// The virtual Deserealize runs from the base constructor, before the body of any derived
        /// constructor, so a derived constructor body can overwrite what was read here.
        /// </summary>
        public ReferenceBase(Dictionary<string, object> dictionary)
        {
            Deserealize(dictionary);
        }
        #endregion
    }
}
