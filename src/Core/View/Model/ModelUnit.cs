/*
 * Model whose only addition is reporting ModelType.Unit as its type.
 */
using System;

namespace CyreLor
{
    public class ModelUnit : Model
    {
        #region IModel

        public override ModelType Type
        {
            get
            {
                return ModelType.Unit;
            }
        }

        #endregion
    }
}
