/*
 * Customization model: a slot of one CustomizeType holds a list of named items, one of them
 * current, and can step, randomize or load; each item switches on or off.
 */
using System.Collections.Generic;

namespace CyreLor
{
    public interface ICustomizationItem
    {
        string Name { get; }

        void Activate(bool value);
    }

    public interface ICustomizationSlot
    {
        ICustomizationItem CurrentItem { get; }
        CustomizeType Parameter { get; }
        List<ICustomizationItem> Items { get; }

        void Next(int direction);
        void Randomize();
        void Load();
    }
}
