/*
 * Builds the room objects of one department. Create first makes sure the department has at least
 * one room, then instantiates one RoomView prefab per room under roomsRoot.
 */
using UnityEngine;

namespace CyreLor
{
    public class DepartmentView : MonoBehaviour
    {
        [SerializeField]
        private Transform roomsRoot;

        public void Create(ReferenceDepartment reference, DataDepartment data)
        {
            // A department with no rooms gets the reference's default room added to its data, and
            // an error is logged, before the rooms are built.
            if(data.Rooms.Items.Count == 0 )
            {
                data.Rooms.Add(reference.RoomReference);
                Debug.LogError("data.Rooms.Add(reference.RoomReference);");
            }

            foreach(Data dt in data.Rooms.Items)
            {
                CreateRoom((DataRoom)dt);
            }
        }

        void CreateRoom(DataRoom data)
        {
            RoomView inst = Instantiate(Resources.Load<RoomView>(data.Reference.Prefab));
            // Example: Id 4 with ReferenceId "lab" gives the name "(4)lab".
            inst.name = "(" + data.Id + ")" + data.ReferenceId;
            // Passing false keeps the prefab's local position, rotation and scale relative to
            // roomsRoot.
            inst.transform.SetParent(roomsRoot, false);
        }
    }
}
