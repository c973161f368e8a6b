/*
 * Defines the saved city hierarchy: a department holds rooms, and a room holds workplaces. Each
 * has a collection type that builds items from saved dictionaries or from reference entries.
 * Serialize nests each child collection under its own key, and the dictionary constructors load
 * those keys back. Reference properties fetch the matching reference entry from the global
 * references container on every read.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public class DataDepartments : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Department;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataDepartment(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            // A new item's id is the current item count. With two items present, the next one gets
            // "2".
            return new DataDepartment(Items.Count.ToString(), reference);
        }
    }

    public class DataWorkplaces : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Workplace;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataWorkplace(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataWorkplace(Items.Count.ToString(), reference);
        }
    }

    public class DataWorkplace : Data
    {
        private long grade;

        public long Grade { get => grade; set => grade = value; }

        public DataWorkplace(Dictionary<string, object> dictionary) : base(dictionary)
        {
            // Reads the saved grade stored under "grade".
            Grade = dictionary.Extract<long>("grade");
        }

        public DataWorkplace(string id, IReference reference) : base(id, reference)
        {
        }

        public override Dictionary<string, object> Serialize()
        {
            var serialize = base.Serialize();

            serialize["grade"] = Grade;

            return serialize;
        }
    }

    public class DataRooms : DataCollection
    {
        protected override ReferenceType ReferenceType => ReferenceType.Room;

        protected override Data Create(Dictionary<string, object> dictionary)
        {
            return new DataRoom(dictionary);
        }

        protected override Data Create(IReference reference)
        {
            return new DataRoom(Items.Count.ToString(), reference);
        }
    }

    public class DataRoom : Data
    {
        private bool bought;
        private DataWorkplaces workplaces;

        public bool Bought { get => bought; set => bought = value; }
        public DataWorkplaces Workplaces { get => workplaces; set => workplaces = value; }

        /// <summary>
        /// Looked up again on each read through ReferencesContainer using ReferenceId; the result
        /// is not cached.
        /// </summary>
        public ReferenceRoom Reference => StaticType.ReferencesContainer.Instance<IReferencesContainer>().GetRefs<ReferenceRooms>(ReferenceType.Room).GetRef<ReferenceRoom>(ReferenceId);

        public DataRoom(Dictionary<string, object> dictionary) : base(dictionary)
        {
            // The collection is created before Load so the nested "workplaces" entry has somewhere
            // to go.
            Workplaces = new DataWorkplaces();
            Workplaces.Load("workplaces", dictionary);

            // Written straight into the backing field, which gives the same result as the property
            // setter.
            bought = dictionary.Extract<bool>("bought");
        }

        public DataRoom(string id, IReference reference) : base(id, reference)
        {
            // A new room starts with an empty workplace collection, so Serialize never sees null.
            Workplaces = new DataWorkplaces();
        }

        public override Dictionary<string, object> Serialize()
        {
            var serialize = base.Serialize();

            // Nested workplaces are written under the same key that the dictionary constructor
            // reads.
            serialize["workplaces"] = Workplaces.Serialize();
            serialize["bought"] = Bought;

            return serialize;
        }
    }

    public class DataDepartment : Data
    {
        private DataRooms rooms;

        public DataRooms Rooms { get => rooms; set => rooms = value; }
        public ReferenceDepartment Reference => StaticType.ReferencesContainer.Instance<IReferencesContainer>().GetRefs<ReferenceDepartments>(ReferenceType.Department).GetRef<ReferenceDepartment>(ReferenceId);

        public DataDepartment(Dictionary<string, object> dictionary) : base(dictionary)
        {
            Rooms = new DataRooms();
            // Nested rooms are read from the "rooms" key, which Serialize writes.
            Rooms.Load("rooms", dictionary);
        }

        public DataDepartment(string id, IReference reference) : base(id, reference)
        {
            Rooms = new DataRooms();
        }

        public override Dictionary<string, object> Serialize()
        {
            var serialize = base.Serialize();

            serialize["rooms"] = Rooms.Serialize();

            return serialize;
        }
    }

    [System.Serializable]
    public class DataWorker : Data
    {
        public DataWorker(Dictionary<string, object> dictionary) : base(dictionary)
        {
        }
    }
}
