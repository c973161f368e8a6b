/*
 * Maps each UI Page to a music placement; when a SetPage message arrives, the placement for that
 * page is played through the inherited Play, alongside the base class's profile handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyreLor
{
	[Serializable]
	public class PageMusicSettings
	{
		[SerializeField] private Page page = Page.Base;
		[SerializeField] private string music = "menu";

		public Page Page
		{
			get
			{
				return page;
			}
		}

		public string Music
		{
			get
			{
				return music;
			}
		}
	}

	public class MusicControllerSetPage : MusicController
	{
		[SerializeField] private PageMusicSettings[] settingsPages;

		private Dictionary<Page, PageMusicSettings> dictionary;

		protected Dictionary<Page, PageMusicSettings> Dictionary
		{
			get
			{
				if (dictionary == null)
				{
					dictionary = new Dictionary<Page, PageMusicSettings>();
					foreach (var item in settingsPages)
					{
						// A page listed twice keeps its last entry.
						dictionary[item.Page] = item;
					}
				}
				return dictionary;
			}
		}

		public override void Reaction(Message message, params object[] parameters)
		{
			base.Reaction(message, parameters);
			switch (message)
			{
				case Message.SetPage:
					{
						PageMusicSettings settings = null;
						// A page without an entry leaves the current music unchanged.
						if (Dictionary.TryGetValue(parameters.Get<Page>(0), out settings))
						{
							if (settings != null)
							{
								Play(settings.Music);
							}
						}
					}
					break;
			}
		}
	}
}
