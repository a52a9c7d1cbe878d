/*
 * Reusable modal dialog shell with a title, an optional close button, a body container, a button
 * row and a background shadow whose CanvasGroup can block input behind it. Init stores the shown,
 * closed and enqueue callbacks, and the caller then fills the title, body and buttons. Show fires
 * the shown callback and reveals the shadow. Close fires the closed callback, then Dispose resets
 * the title, header and close button, drops the callbacks and recycles the body and buttons before
 * the dialog object itself is recycled. Focus changes are forwarded to each DialogContent in the
 * body.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace FootballImperivm.UI {
	public class Dialog : MonoBehaviour {
		public Text title;
		public Button closeButton;
		public RectTransform header;
		public RectTransform bodyContainer;
		public RectTransform buttonRow;
		public Image BackgroundShadow;

		public bool CloseOnButtonClick { get; set; }
		public bool BlockBackgroundRaycast { get; set; }

		public bool HasFocus {
			get {
				return hasFocus;
			}
		}
		public string Title {
			get {
				return title != null ? title.text : string.Empty;
			}
			set {
				if (title != null) {
					title.text = value;
				}
			}
		}

		private bool hasFocus;
		private CanvasGroup BackgroundBlocker;
		private UnityAction<Dialog> callbackOnShown;
		private UnityAction<Dialog> callbackOnClosed;
		private UnityAction<Dialog> callbackToEnqueue;

		/// <summary>
		/// A CanvasGroup is added when the shadow lacks one, so Init and Show can set its alpha and
		/// raycast blocking.
		/// </summary>
		private void Awake () {
			if (BackgroundShadow != null) {
				BackgroundBlocker = BackgroundShadow.GetComponent<CanvasGroup> ();
				if (BackgroundBlocker == null) {
					BackgroundBlocker = BackgroundShadow.gameObject.AddComponent<CanvasGroup> ();
				}
			}
		}

		/// <summary>
		/// Resets per-use state: both flags true, shadow transparent, no focus. Dispose clears the
		/// callbacks, so each reuse supplies them again here.
		/// </summary>
		public void Init (UnityAction<Dialog> callbackOnShown, UnityAction<Dialog> callbackOnClosed, UnityAction<Dialog> callbackToEnqueue) {
			this.callbackOnShown = callbackOnShown;
			this.callbackOnClosed = callbackOnClosed;
			this.callbackToEnqueue = callbackToEnqueue;
			CloseOnButtonClick = true;
			BlockBackgroundRaycast = true;
			if (this.BackgroundBlocker != null) {
				this.BackgroundBlocker.alpha = 0f;
			}
			hasFocus = false;
		}

		public void ShowCloseButton (bool value) {
			if (closeButton != null) {
				closeButton.gameObject.SetActive (value);
			}
		}

		public void SetBody (RectTransform newBody) {
			newBody.SetParent (bodyContainer);
			newBody.transform.localScale = Vector3.one;
		}

		public void SetBody (DialogContent content) {
			content.transform.SetParent (bodyContainer);
			content.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Without a buttonRow, the button is neither parented nor wired. The caller's handler is
		/// added before OnButtonClick, so it runs before any automatic close.
		/// </summary>
		public void AddButton (RichButton button, string text, UnityAction onClick) {
			if (buttonRow != null) {
				buttonRow.gameObject.SetActive (true);
				button.transform.SetParent (buttonRow);
				button.DefaultText = text;
				button.OnClick.AddListener (onClick);
				button.OnClick.AddListener (OnButtonClick);
			}
		}

		public void Show () {
			// The header is hidden only when the title is empty and the close button is inactive.
			if (string.IsNullOrEmpty (Title) && closeButton != null && !closeButton.gameObject.activeSelf) {
				header.gameObject.SetActive (false);
			}
			if (callbackOnShown != null) {
				callbackOnShown (this);
			}
			if (BackgroundBlocker != null) {
				BackgroundBlocker.blocksRaycasts = this.BlockBackgroundRaycast;
				BackgroundBlocker.alpha = 1;
			}
		}

		public void Enqueue () {
			if (callbackToEnqueue != null) {
				callbackToEnqueue (this);
			}
		}

		/// <summary>
		/// The closed callback runs before Dispose, so it can still read the title and body.
		/// </summary>
		public void Close () {
			if (callbackOnClosed != null) {
				callbackOnClosed (this);
			}
			Dispose ();
			gameObject.Recycle ();
		}

		public void OnFocusLost () {
			hasFocus = false;
			if (bodyContainer != null) {
				for (int i = 0; i < bodyContainer.childCount; i++) {
					var content = bodyContainer.GetChild (i).GetComponent<DialogContent> ();
					if (content != null) {
						content.OnFocusLost ();
					}
				}
			}
		}

		public void OnFocusGained () {
			hasFocus = true;
			if (bodyContainer != null) {
				for (int i = 0; i < bodyContainer.childCount; i++) {
					var content = bodyContainer.GetChild (i).GetComponent<DialogContent> ();
					if (content != null) {
						content.OnFocusGained ();
					}
				}
			}
		}

		private void OnButtonClick () {
			if (CloseOnButtonClick) {
				Close ();
			}
		}

		/// <summary>
		/// Restores the defaults that Show and callers may have changed (empty title, visible close
		/// button and header) so the next use starts clean. Children are detached before recycling
		/// so each loop's count drops to zero.
		/// </summary>
		private void Dispose () {
			Title = string.Empty;
			ShowCloseButton (true);
			header.gameObject.SetActive (true);
			callbackOnShown = null;
			callbackOnClosed = null;
			callbackToEnqueue = null;

			if (bodyContainer != null) {
				while (bodyContainer.childCount > 0) {
					var child = bodyContainer.GetChild (0);
					child.SetParent (null);
					child.Recycle<Transform> ();
				}
			}

			if (buttonRow != null) {
				while (buttonRow.transform.childCount > 0) {
					var child = buttonRow.GetChild (0);
					child.SetParent (null);
					// A RichButton gets its Dispose call before its transform is recycled.
					var richButton = child.GetComponent<RichButton> ();
					if (richButton != null) {
						richButton.Dispose ();
					}
					child.Recycle<Transform> ();
				}
				buttonRow.gameObject.SetActive (false);
			}
		}
	}
}
