/*
 * Named UI option in a group with a type, a float value and an active toggle.
 */
namespace CyreLor
{
    public interface IItemOption : IUIItem, ISender
	{
		void Active(bool enable);
        float GetOptionValue();
        void SetOptionValue(float value);
        OptionsGroupType GroupType  { get; }
        OptionType OptionItemType  { get; }
        string Name { get; set; }
    }
}
