/*
 * Login screen. When shown, it restores the saved login and, if remembering is on, the saved
 * password. The sign-in button is enabled only when both are long enough, and sign-in happens
 * automatically one frame later if a non-default login is stored. The login lives in a shared
 * DataString entry, and the password in a field that is also written to SaveKey.Password while the
 * remember toggle is on. Signing in asks the UI for the Base page.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ScreenOrientation = UnityEngine.ScreenOrientation;

namespace CyreLor.UI
{
	public class WindowLogin : Window
	{
		#region InspectorFields
		[SerializeField]
		private string dataLoginId = "strings.login";
		[SerializeField]
		private InputField loginInputField;
		[SerializeField]
		private InputField passwordInputField;
		[SerializeField]
		private Toggle rememberPassword;
		[SerializeField]
		private Button toBattleButton;
		#endregion

		private string password = "";
		private DataString dataString;

		/// <summary>
		/// Looks the DataString up on first use, so the property works even before Start has run.
		/// The setter stores the value and refreshes the button state.
		/// </summary>
		public string Login
		{
			get
			{
				if (dataString == null)
				{
                    dataString = ReferenceType.Strings.GetData<DataString>(dataLoginId);
				}

				return dataString.Value;
			}

			set
			{
				if (dataString == null)
				{
                    dataString = ReferenceType.Strings.GetData<DataString>(dataLoginId);
				}

				dataString.Set(value);
				SignInStatus();
			}
		}

		public string Password
		{
			get
			{
				return password;
			}

			set
			{
				password = value;

				// With the toggle off, the new password stays in memory only.
				if (rememberPassword.isOn)
				{
					SaveKey.Password.Set(value);
				}

				SignInStatus();
			}
		}

		protected override void AfterShow(params object[] parameters)
		{
			base.AfterShow();
			Load();
		}

		protected override void Start()
		{
			base.Start();
            dataString = ReferenceType.Strings.GetData<DataString>("strings.login");
        }

		private IEnumerator LoadedRoutine()
		{
			yield return new WaitForSeconds(1f);
			SignIn();
		}
		
		private void Load()
		{
			if (!Application.isPlaying) return;

            Login = dataString.Value;
			// The toggle is set before Password is assigned below, so that assignment writes back
			// to SaveKey.Password only when remembering is on.
			rememberPassword.isOn = SaveKey.RememberPassword.Get(1) == 1;
			loginInputField.text = dataString.Value;

			if (rememberPassword.isOn)
			{
				Password = SaveKey.Password.Get("");
				passwordInputField.text = Password;
			}

			// A login still equal to the entry's default value counts as never entered and skips
			// the automatic sign-in.
			if (Login != dataString.Reference.DefaultValue)
			{
                StartCoroutine(SingInRoutine());
            }
		}

        private IEnumerator SingInRoutine()
        {
            yield return null;
            SignIn();
        }

        private void SignInStatus()
		{
			// Both texts need at least three characters; a login of "ab" keeps the button disabled
			// whatever the password is.
			toBattleButton.interactable = dataString.Value.Length >= 3 && password.Length >= 3;
		}

		public void SetLogin(string value)
		{
			Login = value;
		}

		public void SetPassword(string value)
		{
			Password = value;
		}

		/// <summary>
		/// Stores the toggle's current state as 1 or 0. It does not erase a password that is
		/// already saved.
		/// </summary>
		public void SetRemember()
		{
			SaveKey.RememberPassword.Set(rememberPassword.isOn ? 1 : 0);
		}

		public void SignIn()
		{
			StaticType.UI.Reaction(Message.RequestPage, Page.Base);
		}
	}
}
