/*
 * Connects one Toggle to its ToggleContainer and passes its position on when the toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{

	/// <summary>
	/// Child of toggle container. Selects from Toggle container with index
	/// </summary>
	public class ToggleReactor : UIBase
	{
		[SerializeField] private int index;
		[SerializeField] private ToggleContainer container;
		[SerializeField] private Toggle toggle;

		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		public ToggleContainer Container
		{
			get { return container; }
			set { container = value; }
		}

		protected override void Init()
		{
			base.Init();

			if(toggle == null)
				toggle = GetComponent<Toggle>();
		}

		public void Select()
		{
			// Only the toggle being switched on reports, so the one the group turns off does not
			// select itself.
			if(toggle.isOn)
			{
				container.Select(index);
			}
		}
	}
}
