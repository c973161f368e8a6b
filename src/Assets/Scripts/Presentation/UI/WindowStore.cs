/*
 * Store window that, each time it is shown, displays the auto button only for the Order page and
 * the cancel button for any other page, and wires up both buttons' click handlers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CyreLor.UI
{
	public class WindowStore : Window
	{
		[SerializeField] private Button autoButton;
		[SerializeField] private Button cancelButton;

		protected override void AfterShow(params object[] parameters)
		{
			Page page = parameters.Get<Page>(0);

			if(autoButton != null)
				autoButton.gameObject.SetActive(page == Page.Order);

			if(cancelButton != null)
				cancelButton.gameObject.SetActive(page != Page.Order);

			Subscribe();

			base.AfterShow(parameters);
		}

		protected override void OnDestroy()
		{
			// Button handlers are removed before the base cleanup runs.
			UnSubscribe();
			base.OnDestroy();
		}

		private void UnSubscribe()
		{
			if(autoButton != null)
				autoButton.onClick.RemoveListener(OnAutoButtonClick);

			if(cancelButton != null)
				cancelButton.onClick.RemoveListener(OnCancelClick);
		}

		/// <summary>
		/// Subscribe runs on every show, so it removes each handler before adding it again to keep
		/// one listener per button.
		/// </summary>
		private void Subscribe()
		{
			if(autoButton != null)
			{
				autoButton.onClick.RemoveListener(OnAutoButtonClick);
				autoButton.onClick.AddListener(OnAutoButtonClick);
			}

			if(cancelButton != null)
			{
				cancelButton.onClick.RemoveListener(OnCancelClick);
				cancelButton.onClick.AddListener(OnCancelClick);
			}
		}

		private void OnCancelClick()
		{
		}

		private void OnAutoButtonClick()
		{
		}
	}
}
