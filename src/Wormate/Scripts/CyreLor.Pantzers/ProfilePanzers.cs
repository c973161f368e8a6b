using System.Collections.Generic;

namespace CyreLor
{
    public class ProfilePanzers : ProfileBase
    {
        public override void Deserealize(Dictionary<string, object> data)
        {
            base.Deserealize(data);
            Event(Message.ProfileLoaded);
        }

        public override T GetDatas<T>(ReferenceType type)
        {
            return base.GetDatas<T>(type);
        }

        public override Dictionary<string, object> Serialize()
        {
            return base.Serialize();
        }
    }
}
