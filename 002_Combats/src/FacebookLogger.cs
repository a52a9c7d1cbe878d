/*
 * Links the user's game to a Facebook account, taking the steps that the settings menu takes: the
 * terms page (whose checkbox answer is sent along), the Facebook login, the account's id, and the
 * backend's link. It reports whether the account was linked.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookLogger : MonoBehaviour
{
	private static readonly string TERMS_URL = "http://static.terms.example:8080/pub/web/terms/terms_mini.html?lang=";
	private static readonly string LOGIN_CONTINUE = "950.text.continue";
	private static readonly string TERMS_CHECKBOX = "950.text.connected";

	private Action<bool> mOnDone;
	private bool mAcceptedTerms;

	private void Awake()
	{
		FacebookManager.Instance.Init();
	}

	public void LinkToFacebook(Action<bool> onDone)
	{
		mOnDone = onDone;

		Localisation localization = Singleton<Configuration>.Instance.Localization;
		NotificationsDialogManager.Instance().ShowInterstitial(TERMS_URL + Singleton<Cache>.Instance.User.Language,
		                                                       localization.GetText(LOGIN_CONTINUE),
		                                                       OnTermsAnswered,
		                                                       localization.GetText(TERMS_CHECKBOX));
	}

	private void OnTermsAnswered(bool acceptedTerms)
	{
		HudEventManager.TriggerEvent(UIEvents.HudEvents.UserCloseInterstitial);
		mAcceptedTerms = acceptedTerms;

		// The login hands the focus to Facebook: coming back must not reload the game.
		ApplicationFocusManager focusManager = FindObjectOfType<ApplicationFocusManager>();
		if (focusManager != null)
		{
			focusManager.SetStrict(false, true, false);
		}

		if (FacebookManager.Instance.IsLoggedIn)
		{
			FacebookManager.Instance.LogOut();
		}
		FacebookManager.Instance.LogInWithReadPermissions(new List<string>() { "public_profile" }, OnLoggedIn);
	}

	private void OnLoggedIn(ILoginResult result)
	{
		if (result.Error == null && FacebookManager.Instance.IsLoggedIn)
		{
			FB.API("/me?fields=id,third_party_id", HttpMethod.GET, OnUserInfo);
		}
		else
		{
			Finish(false);
		}
	}

	private void OnUserInfo(IResult result)
	{
		if (result.Error != null || result.RawResult.Contains("Error"))
		{
			Finish(false);
		}
		else
		{
			string facebookID = result.ResultDictionary["id"].ToString();
			Singleton<Backend>.Instance.FacebookLink(Singleton<Cache>.Instance.User.DeviceID, mAcceptedTerms, facebookID, OnLinked);
		}
	}

	private void OnLinked(BackendResponse response, bool result)
	{
		Finish(response.Status == ResponseStatus.OK);
	}

	private void Finish(bool linked)
	{
		Action<bool> onDone = mOnDone;
		mOnDone = null;
		if (onDone != null)
		{
			onDone(linked);
		}
	}
}
