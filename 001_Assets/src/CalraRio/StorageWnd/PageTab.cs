/*
 * A numbered page tab whose number is stored as its label text and whose selected state is the
 * active flag of BGSelected; each click is passed on through OnClick with the tab itself.
 */
using System;
using UnityEngine;

namespace CalraRio.StorageWnd
{
	public class PageTab : MonoBehaviour
	{
		public UILabel Label;
		public UISprite Background;
		public UISprite BGSelected;

		public event Action<PageTab> OnClick;
		public int IndexInTabBar { get; private set; }

		// static factory.
		public static PageTab Create(GameObject parent, int indexInTabBar)
		{
			var o = DataLoadManager.Instance.LoadUI<PageTab>(
				"CalraRio/StorageWnd/PageTab", true);
			o.transform.parent = parent.transform;
			// IndexInTabBar fixes the tab's slot in the bar; ItemPanel adds it to the group start
			// to get Number.
			o.IndexInTabBar = indexInTabBar;
			return o;
		}

		public int Number
		{
			get
			{
				// Label text that does not parse reads as 0.
				int numberValue; int.TryParse(Label.text, out numberValue);
				return numberValue;
			}
			set
			{
				Label.text = value.ToString();
			}
		}

		public bool Selected
		{
			get
			{
				return BGSelected.gameObject.activeSelf;
			}
			set
			{
				if (value)
				{
					// Selected style
					Label.color = Color.white;
					Background.gameObject.SetActive(false);
					BGSelected.gameObject.SetActive(true);
					Vector3 p = transform.localPosition;
					p.z = -10;
					transform.localPosition = p;
				}
				else
				{
					Label.color = Color.gray;
					Background.gameObject.SetActive(true);
					BGSelected.gameObject.SetActive(false);
					Vector3 p = transform.localPosition;
					p.z = 0;
					transform.localPosition = p;
				}
			}
		}

		private void Awake()
		{
			UIEventListener.Get(gameObject).onClick += OnSelfClick;
		}

		private void OnSelfClick(GameObject obj)
		{
			if (OnClick != null)
			{
				OnClick(this);
			}
		}
	}
}
