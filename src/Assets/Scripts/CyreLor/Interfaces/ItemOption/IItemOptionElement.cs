/*
 * UI option element with a typed float value and a change callback.
 */
namespace CyreLor
{
    public interface IItemOptionElement : IUIItem, ISender
	{
		float GetValue();
        void SetValue(float value);
        void OnValueChange();
        OptionType Type  { get; set; }
    }
}
