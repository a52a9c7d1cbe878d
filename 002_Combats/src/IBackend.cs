/*
 * Asynchronous server API in which every call returns void and reports through a callback that
 * takes a BackendResponse plus a typed result, so callers must continue inside the callback.
 * Commands cover users, buildings, fighters, missions, heroes, rankings, tutorials, configuration
 * download, store purchases and game status, and most are keyed by userID. Configuration arrives
 * as an XmlDocument, which ConfigurationData implementations read through LoadValuesFromXML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public interface IBackend
{
	// User Commands
	void UserCheck(string userID, string language, string deviceCode, UserTags userTags, Action<BackendResponse, bool> callback);

	/// <summary>
	/// Delivers the whole User, unlike UserView, which yields UserData.
	/// </summary>
	void UserGet(string userID, Action<BackendResponse, User> callback);

	void UserSave(User user, Action<BackendResponse, bool> callback);

	/// <summary>
	/// Each setter returns the stored string in its callback, so callers can show the value the
	/// server kept.
	/// </summary>
	void UserSetCityName(string userID, string newCityName, Action<BackendResponse, string> callback);

	void UserSetName(string userID, string newName, Action<BackendResponse, string> callback);

	void UserSetLanguage(string userID, string newLanguage, Action<BackendResponse, string> callback);

	void UserNotificationRegister(string userID, string notificationsID, Action<BackendResponse, bool> callback);

	void UserEnableNotifications(string userID, bool enable, Action<BackendResponse, bool> callback);

	void UserSetActive(string userID, bool status, bool changeImmediate, Action<BackendResponse, bool> callback);

	void UserView(string userID, Action<BackendResponse, UserData> callback);

	void UserInAttack(string userID, Action<BackendResponse, bool> callback);

	/// <summary>
	/// avatarString is passed by ref, so an implementation may overwrite the caller's variable. The
	/// callback yields the resulting Texture2D.
	/// </summary>
	void UserSetAvatar(string userID, ref string avatarString, Action<BackendResponse, Texture2D> callback);

	void UserGetAvatar(string userID, bool isOpponentID, Action<BackendResponse, Texture2D> callback);

	// Building Commands
	void BuildingStart(string userID, BuildingType type, int buildingID, int2 position, int initialLevel, bool immediate, int constructionTime, bool payWithShieldsIfNeeded, Action<BackendResponse, Building> callback);

	/// <summary>
	/// Buildings are identified by int IDs, while fighters, heroes and missions use string IDs.
	/// </summary>
	void BuildingGet(string userID, int buildingID, Action<BackendResponse, Building> callback);

	void BuildingMove(string userID, int buildingID, int2 position, Action<BackendResponse, Building> callback);

	/// <summary>
	/// Yields a BuildingTransaction rather than a Building.
	/// </summary>
	void BuildingFinishConstruction(string userID, int buildingID, Action<BackendResponse, BuildingTransaction> callback);

	void BuildingDestroy(string userID, int buildingID, Action<BackendResponse, bool> callback);

	void BuildingBuyConstructor(string userID, int amount, Action<BackendResponse, bool> callback);

	/// <summary>
	/// Collects from one building, chosen by buildingID, and reports the result as a
	/// CollectionReport.
	/// </summary>
	void ResourcesCollect(string userID, int buildingID, Action<BackendResponse, CollectionReport> callback);

	// Fighter Commands
	void FighterGet(string userID, string fighterID, Action<BackendResponse, Fighter> callback);

	/// <summary>
	/// When payWithShieldsIfNeeded is set, the server may charge shields; the updated Fighter comes
	/// back.
	/// </summary>
	void FighterHeal(string userID, string fighterID, bool payWithShieldsIfNeeded, Action<BackendResponse, Fighter> callback);

	/// <summary>
	/// attribute is the global Attribute enum, which names the stat to train.
	/// </summary>
	void FighterTrain(string userID, string fighterID, Attribute attribute, bool payWithShieldsIfNeeded, Action<BackendResponse, Fighter> callback);

	/// <summary>
	/// Yields a FighterTransaction rather than only the Fighter.
	/// </summary>
	void FighterFinishTraining(string userID, string fighterID, Action<BackendResponse, FighterTransaction> callback);

	/// <summary>
	/// Sends the formation together with the full list of LineUp entries in one call.
	/// </summary>
	void FighterSetLineUp(string userID, Formation formation, List<LineUp> fightersLinedUp, Action<BackendResponse, bool> callback);

    // Missions Commands
    void MissionsGet(string userID, Action<BackendResponse, List<Mission>> callback);

    void MissionsClaim(string userID, string missionID, Action<BackendResponse, Mission> callback);

    // Hero Commands
	void HeroesGet(string userID, Action<BackendResponse, List<HeroDefinition>> callback);

	/// <summary>
	/// Combines the hero purchase with the sale of fighterToSellID. payWithGold and
	/// payWithShieldsIfNeeded decide the payment, and the outcome is a HeroTransaction.
	/// </summary>
	void HeroesBuy(string userID, string heroID, string fighterToSellID, bool payWithGold, bool payWithShieldsIfNeeded, Action<BackendResponse, HeroTransaction> callback);

	// Ranking Commads
	void RankingGet(string userID, Action<BackendResponse, Ranking> callback);

	// Tutorial Command
	void TutorialSave(string userID, string tutorialID, Action<BackendResponse, bool> callback);

	// Download Commands
	void ConfigurationVersion(Action<BackendResponse, ConfigurationVersion> callback);

	/// <summary>
	/// Takes a relative URL and returns the parsed XmlDocument for ConfigurationData to load.
	/// </summary>
	void GetConfiguration(string relativeUrl, Action<BackendResponse, XmlDocument> callback);

	// Store Commands
	void GetStoreProducts(string userID, Action<BackendResponse, List<StoreBundle>> callback);

	/// <summary>
	/// Passes the store receipt as string key/value pairs and returns a ShieldsTransaction.
	/// </summary>
	void PurchaseProduct(string userID, string productID, Dictionary<string, string> receiptData, Action<BackendResponse, ShieldsTransaction> callback);

	// Game Commands
	void GameStatusGet(string userID, Action<BackendResponse, GameStatus> callback);

	/// <summary>
	/// Sends whether the terms were accepted together with the Facebook ID.
	/// </summary>
	void FacebookLink(string userID, bool acceptedTerms, string facebookID, Action<BackendResponse, bool> callback);

    /// <summary>
    /// Deletes the user given by userID and reports success as a bool.
    /// </summary>
    void DebugDeleteUser(string userID, Action<BackendResponse, bool> callback);
}
