/*
 * Builds the department views once the profile is ready. Start subscribes to the ProfileCommon
 * sender and OnDestroy unsubscribes. A ProfileLoaded message fetches the department data and
 * instantiates one DepartmentView prefab per department under departmentsRoot. Each view then
 * receives its reference and data and builds its own rooms.
 */
using UnityEngine;

namespace CyreLor
{
    public class DepartmentsView : MonoBehaviour, ISubscriber
    {
        [SerializeField]
        private Transform departmentsRoot;

        public virtual string Description
        {
            get
            {
                return "[DepartmentsView] " + gameObject.name;
            }
            // Assigning Description renames the GameObject; the getter reads back the name with a
            // "[DepartmentsView] " prefix.
            set
            {
                gameObject.name = value;
            }
        }

        public virtual void Reaction(Message message, params object[] parameters)
        {
            if(message == Message.ProfileLoaded)
            {
                // Every ProfileLoaded message creates a new set of department objects. Objects
                // created earlier are left as they are.
                DataDepartments departments = ExtensionsBase.GetDatas<DataDepartments>(ReferenceType.Department);
                InitDepartments(departments);
            }
        }

        private void InitDepartments(DataDepartments departments)
        {
            foreach(DataDepartment data in departments.Items)
            {
                CreateDepartment(data.Reference, data);
            }
        }

        private void CreateDepartment(ReferenceDepartment reference, DataDepartment data)
        {
            DepartmentView inst = Instantiate(Resources.Load<DepartmentView>(reference.Prefab));
            // The object is named after the reference id. Create runs after reparenting, so its
            // rooms are built inside the hierarchy.
            inst.name = reference.Id;
            inst.transform.SetParent(departmentsRoot, false);
            inst.Create(reference, data);
        }

        void Start()
        {
            StaticType.ProfileCommon.AddSubscriber(this);
        }

        void OnDestroy()
        {
            StaticType.ProfileCommon.RemoveSubscriber(this);
        }
    }
}
