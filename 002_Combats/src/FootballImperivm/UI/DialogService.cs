/*
 * Opens dialogs one over another. A shown dialog takes the focus from the one below it, which gets
 * it back when the top one closes. An enqueued dialog waits until no dialog is open.
 * Subclasses say where the dialogs come from.
 */
using System.Collections.Generic;

namespace FootballImperivm.UI
{
	public abstract class DialogService
	{
		private List<Dialog> mOpenDialogs = new List<Dialog>();
		private Queue<Dialog> mQueue = new Queue<Dialog>();

		/// <summary>
		/// A new dialog, ready to be filled and then shown or enqueued.
		/// </summary>
		public Dialog NewDialog()
		{
			Dialog dialog = CreateDialog();
			dialog.Init(OnDialogShown, OnDialogClosed, OnDialogEnqueued);
			return dialog;
		}

		protected abstract Dialog CreateDialog();

		private void OnDialogShown(Dialog dialog)
		{
			if (mOpenDialogs.Count > 0)
			{
				mOpenDialogs[mOpenDialogs.Count - 1].OnFocusLost();
			}
			mOpenDialogs.Add(dialog);
			dialog.gameObject.SetActive(true);
			dialog.transform.SetAsLastSibling();
			dialog.OnFocusGained();
		}

		private void OnDialogClosed(Dialog dialog)
		{
			bool hadFocus = dialog.HasFocus;
			mOpenDialogs.Remove(dialog);

			if (mOpenDialogs.Count > 0)
			{
				if (hadFocus)
				{
					mOpenDialogs[mOpenDialogs.Count - 1].OnFocusGained();
				}
			}
			else if (mQueue.Count > 0)
			{
				mQueue.Dequeue().Show();
			}
		}

		private void OnDialogEnqueued(Dialog dialog)
		{
			if (mOpenDialogs.Count == 0)
			{
				dialog.Show();
			}
			else
			{
				dialog.gameObject.SetActive(false);
				mQueue.Enqueue(dialog);
			}
		}
	}
}
