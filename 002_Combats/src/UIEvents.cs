/*
 * Holds the HUD and village event enums and maps HUD event names to HudEvents values. ParseString
 * needs the exact, case-sensitive member name and returns WarningEvent for anything unmatched,
 * including null.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;

[System.Serializable]
public class UIEvents {	
	private static Dictionary <string, int> dateDictionary; 

	/// <summary>
	/// Member order fixes the underlying int values, with UserClickOnCoinsBar as 0, so inserting a
	/// member shifts every later value.
	/// </summary>
	public enum HudEvents 
	{
		UserClickOnCoinsBar,
		UserClickOnManaBar,
		UserClickOnGoldBar,		
		UserClickOnUserConfig ,
		UserClickOnFight,
		UserClickOnAddWorkers,
		UserClickOnChat,
		UserClickOnBattleLog,
		UserClickOnRanking,
		UserClickOnChangeLeague,
		UserClickOnOfflineAttacks,
		UserClickOnUserRanking,
		InterstitialActivate,
		NotificationActivate,
		UserCloseInterstitial,
		WarningEvent,
		UserClickOnMissions
	};	
	public enum VillageEvents 
	{
		BuildingBarFinished	
	};
	
	/// <summary>
	/// Each new HudEvents member also needs a case here; without one, its name parses to
	/// WarningEvent.
	/// </summary>
	public static HudEvents ParseString (string str)
	{
		switch(str)
		{
		case "UserClickOnCoinsBar":
			return HudEvents.UserClickOnCoinsBar;
		case "UserClickOnManaBar":
			return HudEvents.UserClickOnManaBar;
		case "UserClickOnGoldBar":
			return HudEvents.UserClickOnGoldBar;			
		case "UserClickOnUserConfig":
			return HudEvents.UserClickOnUserConfig;
		case "UserClickOnFight":
			return HudEvents.UserClickOnFight;
		case "UserClickOnAddWorkers":
			return HudEvents.UserClickOnAddWorkers;
		case "UserClickOnChat":
			return HudEvents.UserClickOnChat;
		case "UserClickOnBattleLog":
			return HudEvents.UserClickOnBattleLog;
		case "UserClickOnRanking":
			return HudEvents.UserClickOnRanking;
		case "UserClickOnChangeLeague":
			return HudEvents.UserClickOnChangeLeague;
		case "UserClickOnOfflineAttacks":
			return HudEvents.UserClickOnOfflineAttacks;
		case "UserClickOnUserRanking":
			return HudEvents.UserClickOnUserRanking;
		case "InterstitialActivate":
			return HudEvents.InterstitialActivate;						
		case "NotificationActivate":
			return HudEvents.NotificationActivate;
		case "UserCloseInterstitial":
			return HudEvents.UserCloseInterstitial;		
		case "UserClickOnMissions":
			return HudEvents.UserClickOnMissions;
		
		// Unknown strings end up here, e.g. "userclickonchat" with the wrong case.
		default:
			return HudEvents.WarningEvent;
		
		}
	
	}
	
}
