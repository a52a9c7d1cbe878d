/*
 * Serializable holder for the DialogId enum, which names the dialogs that the builder components
 * register or show.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class Dialogs  {

 	public enum DialogId {
		Unknown = -1,
		/// <summary>
		/// Values count up from 0 in declared order after Unknown (-1), so the number in a name is
		/// not the enum value.
		/// </summary>
		Dialog_024,
		Dialog_025,
		Dialog_026,
		Dialog_027,
		Dialog_029,
		Dialog_044,
		Dialog_046,
		Dialog_051,
		Dialog_901,
		Dialog_070,
		Dialog_071,
		Dialog_047,
		Dialog_083,
		Dialog_084,
		Dialog_061,
		Dialog_903,
		Dialog_052
	}

}
