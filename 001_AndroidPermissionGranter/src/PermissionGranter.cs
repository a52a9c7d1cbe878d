/*
 * A singleton Unity component forwards permission checks, permission requests, settings, toast and
 * dialog calls to a native Android class, then routes the answers back to the callers' callbacks.
 * The first static call builds the hidden instance through Initialize. Native answers arrive later
 * as strings passed to OnPermissionRequested and OnDialogResponse. Off Android every call is
 * answered locally: permissions count as granted and dialogs as Neutral.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace AndroidPermissionGranter
{
	public class PermissionGranter : MonoBehaviour
	{
		// Instance
		static PermissionGranter instance;
		/// <summary>
		/// Set only on Android by Initialize and null elsewhere, which is why each native call
		/// first checks isDummy.
		/// </summary>
		static AndroidJavaClass permissionGranterClass;
		static AndroidJavaObject activity;
		/// <summary>
		/// Pending callbacks per permission id. Repeated requests for the same id before an answer
		/// arrives share one list, and all of them fire on that one answer.
		/// </summary>
		Dictionary<string, List<Action<string, bool>>> responseCallbacks;
		/// <summary>
		/// Holds only one dialog callback, so a second ShowAlertDialog before the first is answered
		/// replaces it and the first caller is never called.
		/// </summary>
		Action<DialogResponse> dialogResponseCallback;

		static readonly string PERMISSIONS = "permissions";
		static readonly string PERMISSION = "permission";
		static readonly string IS_GRANTED = "isGranted";
		static readonly string PERMISSION_GRANTER = "PermissionGranter";
		static bool isDummy = false;

		private static readonly object thisLock = new object();


		/// <summary>
		/// The lock makes the null check and Initialize one step, so two first callers cannot both
		/// create an instance.
		/// </summary>
		static PermissionGranter Instance
		{
			get
			{
				lock (thisLock)
				{
					if (instance == null)
					{
						Initialize();
					}

					return instance;
				}
			}
		}

		/// <summary>
		/// Raised only for answers that arrive from the native side, after the per-call callbacks.
		/// The local grant path off Android never raises it.
		/// </summary>
		PermissionEvent onPermissionRequestResponded = new PermissionEvent();

		public static PermissionEvent OnPermissionRequestResponded
		{
			get
			{
				return Instance.onPermissionRequestResponded;
			}
		}

		public static bool CheckPermission(string permissionId)
		{
			return Instance.CheckPermissionInstance(permissionId);
		}

		public static bool ShouldShowRequestPermissionRationale(string permissionId)
		{
			return Instance.ShouldShowRequestPermissionRationaleInstance(permissionId);
		}

		public static void GrantPermission(string permissionId, Action<string, bool> callbackOnResponse)
		{
			Instance.GrantPermissionInstance(permissionId, callbackOnResponse);
		}

		public static void OpenAppSettingsScreen()
		{
			Instance.OpenAppSettingsScreenInstance();
		}

		public static void ShowToast(string message, ToastLength toastLength = ToastLength.Short)
		{
			Instance.ShowToastInstance(message, toastLength);
		}

		public static void ShowAlertDialog(Action<DialogResponse> responseCallback, string message, string positiveButtonText, string negativeButtonText = null, string title = null, string neutralButtonText = null)
		{
			Instance.ShowAlertDialogInstance(responseCallback, message, positiveButtonText, negativeButtonText, title, neutralButtonText);
		}

		bool CheckPermissionInstance(string permissionId)
		{
			// Defaults to true, so off Android every permission reports as granted.
			bool result = true;

			if (!isDummy)
			{
				result = permissionGranterClass.CallStatic<bool>("checkPermission", activity, permissionId);
			}

			return result;
		}

		bool ShouldShowRequestPermissionRationaleInstance(string permissionId)
		{
			bool result = false;
			if (!isDummy)
			{
				result = permissionGranterClass.CallStatic<bool>("shouldShowRequestPermissionRationale", activity, permissionId);
			}
			return result;
		}

		void GrantPermissionInstance(string permissionId, Action<string, bool> callbackOnResponse)
		{
			if(!isDummy)
			{
				if (!responseCallbacks.ContainsKey(permissionId))
				{
					responseCallbacks.Add(permissionId, new List<Action<string, bool>>());
				}
				responseCallbacks[permissionId].Add(callbackOnResponse);
				// The request is sent again even if one for this id is already pending.
				permissionGranterClass.CallStatic("grantPermission", activity, permissionId);
			}
			else
			{
				// Answered at once, before GrantPermission returns.
				callbackOnResponse(permissionId, true);
			}
		}

		void OpenAppSettingsScreenInstance()
		{
			if (!isDummy)
			{
				permissionGranterClass.CallStatic("openAppSettingsScreen", activity);
			}
		}

		void ShowToastInstance(string message, ToastLength toastLength)
		{
			if (!isDummy)
			{
				permissionGranterClass.CallStatic("showToast", activity, message, (int)toastLength);
			}
		}

		void ShowAlertDialogInstance(Action<DialogResponse> responseCallback, string message, string positiveText, string negativeButtonText = null, string title = null, string neutralButtonText = null)
		{
			if (!isDummy)
			{
				dialogResponseCallback = responseCallback;
				permissionGranterClass.CallStatic("showAlertDialog", activity, message, positiveText, negativeButtonText, title, neutralButtonText);
			}
			else
			{
				responseCallback(DialogResponse.Neutral);
			}
		}

		/// <summary>
		/// Expects an object whose "permissions" array holds items with "permission" and
		/// "isGranted". For example, {"permissions":[{"permission":"A","isGranted":true}]} calls
		/// every callback waiting on A with true. Ids with no pending callbacks are skipped, and
		/// the event is not raised for them.
		/// </summary>
		void OnPermissionRequested(string jsonResponse)
		{
			JSONNode jsonNode = JSONNode.Parse(jsonResponse);
			JSONArray permissions = jsonNode[PERMISSIONS].AsArray;
			foreach (JSONNode item in permissions)
			{
				string permissionId = item[PERMISSION];
				if (responseCallbacks.ContainsKey(permissionId))
				{
					List<Action<string, bool>> permissionCallbacks = responseCallbacks[permissionId];
					// Removing the entry before the callbacks run means a later answer finds
					// nothing of theirs, and a callback that requests the id again waits for
					// the answer to that request.
					responseCallbacks.Remove(permissionId);
					bool isGranted = item[IS_GRANTED].AsBool;
					for(int i = 0; i < permissionCallbacks.Count; i++)
					{
						permissionCallbacks[i](permissionId, isGranted);
					}
					onPermissionRequestResponded.Invoke(permissionId, isGranted);
				}
			}
		}

		void OnDialogResponse(string response)
		{
			int dialogResponse;
			// A non-numeric answer, or no waiting callback, is ignored. Clearing the callback
			// before it runs makes each dialog answer fire at most once, and keeps a dialog that
			// the callback shows waiting for its own answer.
			if(int.TryParse(response, out dialogResponse) && dialogResponseCallback != null)
			{
				Action<DialogResponse> callback = dialogResponseCallback;
				dialogResponseCallback = null;
				callback((DialogResponse)dialogResponse);
			}
		}

		static void Initialize()
		{
			if (instance == null)
			{
				// The fixed name lets native messages find this object. DontDestroyOnLoad keeps
				// pending callbacks alive across scene loads.
				GameObject gameObject = new GameObject();
				instance = gameObject.AddComponent<PermissionGranter>();
				gameObject.name = PERMISSION_GRANTER;
				instance.responseCallbacks = new Dictionary<string, List<Action<string, bool>>>();
				DontDestroyOnLoad(gameObject);
			}

			if (Application.platform == RuntimePlatform.Android)
			{
				permissionGranterClass = new AndroidJavaClass("com.valmemex.permissiongranter.PermissionGranter");
				AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				// This activity is passed to every native call.
				activity = player.GetStatic<AndroidJavaObject>("currentActivity");
			}
			else
			{
				Debug.LogWarning("AndroidPermissionGranter is only supported on Android at runtime.");
				isDummy = true;
			}
		}
	}
}
