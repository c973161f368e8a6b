/*
 * Extends the base profile with a departments collection, created and loaded in Deserealize, added
 * to GetDatas under ReferenceType.Department and to Serialize under the key departments. Changes
 * to the departments and to each department's Rooms route to the base OnChanged, so they mark the
 * profile dirty. Departments are not in Collections, so SaveImmediate does not write them; they
 * leave only through Serialize.
 */
using System.Collections.Generic;
using UnityEngine;


namespace CyreLor
{
    public class ProfileCommon: ProfileBase
    {        
        private DataDepartments departments;

        public override string  Description 
        {
            get => "[StaticPattern] " + name;
            set => name = value;
        }
        /// <summary>
        /// The empty body skips the base handling, so a Files DestroyStatic message does nothing
        /// here.
        /// </summary>
        public override void Reaction(Message message, params object[] parameters)
        {

        }

        public override T GetDatas<T>(ReferenceType type)
        {
            if (type == ReferenceType.Department)
            {
                return (object)departments as T;
            }
            
            return base.GetDatas<T>(type);
        }
        /// <summary>
        /// Loads departments from the same data dictionary, hooks change handlers on the collection
        /// and each room list, then raises ProfileLoaded with the resources and departments.
        /// </summary>
        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            
            if(departments == null)
            {
                departments = new DataDepartments();
            }

            departments.Load("departments", data);
            departments.OnChangedCollection         += OnChanged;
            
            foreach(DataDepartment item in departments.Items)
            {
                item.Rooms.OnChangedCollection      += OnChanged;
            }
            
            Event(Message.ProfileLoaded, GetDatas<DataResources>(ReferenceType.Resources), departments);
        }
        
        protected override void OnDestroy ()
        {
            if (departments != null)
            {
                departments.OnChangedCollection         -= OnChanged;
            }
            base.OnDestroy ();
        }
        /// <summary>
        /// The departments key is present only once Deserealize has created the collection.
        /// </summary>
        public override Dictionary<string, object> Serialize ()
        {
            var result                                  = base.Serialize();
            if (departments != null)
            {
                result["departments"]                   = departments.Serialize();
            }
            
            return result;
        }
    }
}
