/*
 * Watches for a typed secret word inside the EventSystem's raycaster calls, appending no hits, and
 * invokes onMatch when the latest typed characters equal password.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Beltelio
{
	public class HiddenCommand : BaseRaycaster
	{
		[SerializeField] private Camera camera;
		[SerializeField] private string password;

		public System.Action onMatch { private get; set; }

		//かちゃかちゃ入力するやったらdownにしちゃあかん
		private string word;
		private bool down;

		public override Camera eventCamera { get { return camera; } }

		protected override void Awake()
		{
			base.Awake();
		}


		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			var isDown = Input.anyKey;
			// Only a change in the any-key state is handled, so typed input is read on a press and
			// on a release, not every frame.
			if (isDown == down)
			{
				return;
			}

			down = isDown;

			var typed = Input.inputString;
			if (!string.IsNullOrEmpty(typed))
			{
				word += typed;
				// Keeps only the last password.Length characters: with password "abc", "xxab" plus
				// "c" becomes "abc" and matches.
				if (word.Length >= password.Length)
				{
					word = word.Substring(word.Length - password.Length);
				}
			}

			if (word == password && onMatch != null)
			{
				word = string.Empty;
				onMatch();
			}
		}
	}
}
