using UnityEngine;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Xml;

/// <summary>
/// Calls return at once. Each one starts its own coroutine on this object, so responses arrive on
/// later frames in the order the downloads finish, not the order of the calls.
/// </summary>
public class Backend : Singleton<Backend>, IBackend
{
    #region Atributes
    /// <summary>
    /// Keys of the JSON response envelope. RESPONSE_TAG holds the result string compared with
    /// OK_VALUE, TEXT_TAG and CODE_TAG hold the server's error message and numeric code,
    /// CONTENT_TAG holds the payload given to the builder, and TIMESTAMP_TAG holds the Unix time
    /// read by GetTimestamp.
    /// </summary>
    public static readonly string RESPONSE_TAG          = "res";
    public static readonly string TEXT_TAG              = "tx";
    public static readonly string CONTENT_TAG           = "content";
    public static readonly string CODE_TAG              = "code";
    public static readonly string TIMESTAMP_TAG         = "t";

    public static readonly string OK_VALUE              = "OK";

    /// <summary>
    /// Codes this class puts into BackendResponse.Code itself; server-side failures carry the code
    /// read from CODE_TAG instead.
    /// </summary>
    public static readonly int WWW_SUCCESS_CODE         = 0;
    public static readonly int WWW_ERROR_CODE           = -1;

    /// <summary>
    /// Response-header key whose value is a status line such as "HTTP/1.1 200 OK", parsed by
    /// ExtractHttpStatus.
    /// </summary>
    public static readonly string STATUS                = "STATUS";
    #endregion atributes

    /// <summary>
    /// Protected, so the object is reached through Singleton&lt;Backend&gt;.Instance rather than
    /// created with new.
    /// </summary>
    protected Backend() {
    }

    #region User
    /// <summary>
    /// Every public method below follows one pattern: build the matching request builder from the
    /// arguments and pass it, with the callback, to MakeRequest. The builder's type argument fixes
    /// the type of the callback's second parameter.
    /// </summary>
    public void UserCheck(string userID, string language, string deviceCode, UserTags userTags, Action<BackendResponse, bool> callback) {
        var builder = new UserCheckBuilder(userID, language, deviceCode, userTags);
        MakeRequest(builder, callback);
    }

    public void UserGet(string userID, Action<BackendResponse, User> callback) {
        var builder = new UserGetBuilder(userID);
        MakeRequest(builder, callback);
    }

    public void UserSave(User user, Action<BackendResponse, bool> callback) {
        var builder = new UserSaveBuilder(user);
        MakeRequest(builder, callback);
    }

    public void UserSetCityName(string userID, string newCityName, Action<BackendResponse, string> callback) {
        var builder = new UserSetCityNameBuilder(userID, newCityName);
        MakeRequest(builder, callback);
    }

    public void UserSetName(string userID, string newName, Action<BackendResponse, string> callback) {
        var builder = new UserSetNameBuilder(userID, newName);
        MakeRequest(builder, callback);
    }

    public void UserSetLanguage(string userID, string newLanguage, Action<BackendResponse, string> callback) {
        var builder = new UserSetLanguageBuilder(userID, newLanguage);
        MakeRequest(builder, callback);
    }

    public void UserNotificationRegister(string userID, string notificationsID, Action<BackendResponse, bool> callback) {
        var builder = new UserNotificationsRegisterBuilder(userID, notificationsID);
        MakeRequest(builder, callback);
    }

    public void UserEnableNotifications(string userID, bool enable, Action<BackendResponse, bool> callback) {
        var builder = new UserEnableNotificationsBuilder(userID, enable);
        MakeRequest(builder, callback);
    }

    public void UserSetActive(string userID, bool status, bool changeImmediate, Action<BackendResponse, bool> callback) {
        var builder = new UserSetActiveBuilder(userID, status, changeImmediate);
        MakeRequest(builder, callback);
    }

    public void UserView(string userID, Action<BackendResponse, UserData> callback) {
        var builder = new UserViewBuilder(userID);
        MakeRequest(builder, callback);
    }

    public void UserInAttack(string userID, Action<BackendResponse, bool> callback) {
        var builder = new UserInAttackBuilder(userID);
        MakeRequest(builder, callback);
    }

	/// <summary>
	/// avatarString is forwarded by reference, so UserSetAvatarBuilder's constructor receives the
	/// caller's variable itself and any assignment it makes there is seen by the caller.
	/// </summary>
	public void UserSetAvatar(string userID, ref string avatarString, Action<BackendResponse, Texture2D> callback) {
        var builder = new UserSetAvatarBuilder(userID, ref avatarString);
        MakeRequest(builder, callback);
    }

    public void UserGetAvatar(string userID, bool isOpponentID, Action<BackendResponse, Texture2D> callback) {
        var builder = new UserGetAvatarBuilder(userID, isOpponentID);
        MakeRequest(builder, callback);
    }

    #endregion User

    #region Building

    public void BuildingStart(string userID, BuildingType type, int buildingID, int2 position, int initialLevel, bool immediate, int constructionTime, bool payWithShieldsIfNeeded, Action<BackendResponse, Building> callback) {
        var builder = new BuildingStartBuilder(userID, type, buildingID, position, initialLevel, immediate, constructionTime, payWithShieldsIfNeeded);
        MakeRequest(builder, callback);
    }

    public void BuildingGet(string userID, int buildingID, Action<BackendResponse, Building> callback) {
        var builder = new BuildingGetBuilder(userID, buildingID);
        MakeRequest(builder, callback);
    }

    public void BuildingMove(string userID, int buildingID, int2 newPosition, Action<BackendResponse, Building> callback) {
        var builder = new BuildingMoveBuilder(userID, buildingID, newPosition);
        MakeRequest(builder, callback);
    }

    public void BuildingFinishConstruction(string userID, int buildingID, Action<BackendResponse, BuildingTransaction> callback) {
        var builder = new BuildingFinishConstructionBuilder(userID, buildingID);
        MakeRequest(builder, callback);
    }

    public void BuildingDestroy(string userID, int buildingID, Action<BackendResponse, bool> callback) {
        var builder = new BuildingDestroyBuilder(userID, buildingID);
        MakeRequest(builder, callback);
    }

    public void BuildingBuyConstructor(string userID, int amount, Action<BackendResponse, bool> callback) {
        var builder = new BuildingBuyConstructorBuilder(userID, amount);
        MakeRequest(builder, callback);
    }

    #endregion Building

    #region Resources

    public void ResourcesCollect(string userID, int buildingID, Action<BackendResponse, CollectionReport> callback) {
        var builder = new ResourceCollectBuilder(userID, buildingID);
        MakeRequest(builder, callback);
    }

    #endregion

    #region Fighters

    public void FighterGet(string userID, string fighterID, Action<BackendResponse, Fighter> callback) {
        var builder = new FighterGetBuilder(userID, fighterID);
        MakeRequest(builder, callback);
    }

    public void FighterHeal(string userID, string fighterID, bool payWithShieldsIfNeeded, Action<BackendResponse, Fighter> callback) {
        var builder = new FighterHealBuilder(userID, fighterID, payWithShieldsIfNeeded);
        MakeRequest(builder, callback);
    }

    public void FighterTrain(string userID, string fighterID, Attribute attribute, bool payWithShieldsIfNeeded, Action<BackendResponse, Fighter> callback) {
        var builder = new FighterTrainBuilder(userID, fighterID, attribute, payWithShieldsIfNeeded);
        MakeRequest(builder, callback);
    }

    public void FighterFinishTraining(string userID, string fighterID, Action<BackendResponse, FighterTransaction> callback) {
        var builder = new FighterFinishTrainingBuilder(userID, fighterID);
        MakeRequest(builder, callback);
    }

    public void FighterSetLineUp(string userID, Formation formation, List<LineUp> fightersLinedUp, Action<BackendResponse, bool> callback) {
        var builder = new FighterSetLineupBuilder(userID, formation, fightersLinedUp);
        MakeRequest(builder, callback);
    }

    #endregion

    #region Missions

    public void MissionsGet(string userID, Action<BackendResponse, List<Mission>> callback) {
        var builder = new MissionGetBuilder(userID);
        MakeRequest(builder, callback);
    }

    public void MissionsClaim(string userID, string missionID, Action<BackendResponse, Mission> callback) {
        var builder = new MissionClaimBuilder(userID, missionID);
        MakeRequest(builder, callback);
    }

    #endregion

    #region Heroes

    public void HeroesGet(string userId, Action<BackendResponse, List<HeroDefinition>> callback) {
        var builder = new HeroesGetBuilder(userId);
        MakeRequest(builder, callback);
    }

    public void HeroesBuy(string userID, string heroID, string fighterToSellID, bool payWithGold, bool payWithShieldsIfNeeded, Action<BackendResponse, HeroTransaction> callback) {
        var builder = new HeroesBuyBuilder(userID, heroID, fighterToSellID, payWithGold, payWithShieldsIfNeeded);
        MakeRequest(builder, callback);

    }

    #endregion

    #region Ranking

    public void RankingGet(string userID, Action<BackendResponse, Ranking> callback) {
        var builder = new RankingGetBuilder(userID);
        MakeRequest(builder, callback);
    }

    #endregion Ranking

    #region Tutorial

    public void TutorialSave(string userID, string tutorialID, Action<BackendResponse, bool> callback) {
        var builder = new TutorialSaveBuilder(userID, tutorialID);
        MakeRequest(builder, callback);
    }
    #endregion

    #region Configuration

    public void ConfigurationVersion(Action<BackendResponse, ConfigurationVersion> callback) {
        var builder = new ConfigurationVersionBuilder();
        MakeRequest(builder, callback);
    }

    /// <summary>
    /// The exact XMLHandler parameter type selects the non-generic MakeRequest overload, so the
    /// reply text reaches the handler raw instead of being parsed as a JSON envelope.
    /// </summary>
    public void GetConfiguration(string relativeURL, Action<BackendResponse, XmlDocument> callback) {
        XMLHandler builder = new XMLHandler(relativeURL);
        MakeRequest(builder, callback);
    }

    #endregion


    #region Store
    public void GetStoreProducts(string userID, Action<BackendResponse, List<StoreBundle>> callback) {
        var builder = new StoreListBuilder(userID);
        MakeRequest(builder, callback);
    }

    public void PurchaseProduct(string userID, string productID, Dictionary<string, string> receiptData, Action<BackendResponse, ShieldsTransaction> callback) {
        StorePurchaseBuilder builder = new StorePurchaseBuilder(userID, productID, receiptData);
        MakeRequest(builder, callback);
    }
    #endregion

    #region GameStatus

    public void GameStatusGet(string userID, Action<BackendResponse, GameStatus> callback) {
        GameStatusGetBuilder builder = new GameStatusGetBuilder(userID);
        MakeRequest(builder, callback);
    }

    #endregion GameStatus

    #region Facebook

    public void FacebookLink(string userID, bool acceptedTerms, string facebookID, Action<BackendResponse, bool> callback) {
        var builder = new FacebookLinkBuilder(userID, acceptedTerms, facebookID);
        MakeRequest(builder, callback);
    }

    #endregion Facebook

    #region Debug

    public void DebugDeleteUser(string userID, Action<BackendResponse, bool> callback) {
        var builder = new DebugDeleteUserBuilder(userID);
        MakeRequest(builder, callback);
    }

    #endregion


    /// <summary>
    /// Sends the builder's request and routes the reply to one of three outcomes. With a transport
    /// error, the callback gets a KO response with WWW_ERROR_CODE and default(T). With a KO
    /// envelope, it gets the server's code and text and default(T). With an OK envelope, it gets
    /// builder.HandleContent applied to the content node, which is the only path where
    /// HandleContent runs. A null callback still sends the request but drops the result.
    /// </summary>
    private void MakeRequest<T>(JSONBuilder<T> builder, Action<BackendResponse, T> callback) {
        WWW www = builder.GenerateWWW();
        StartCoroutine(Request(www, (response) => {
            if (!CheckForErrors(response)) {
                // Parsing happens only after the transport check has passed.
                JSONNode node = JSON.Parse(response.text);
                BackendResponse backendResponse = ExtractBackendResponse(response, node);
                // For bool results default(T) is false, and for reference types such as Building
                // or List it is null, so callers must check Status before using the value.
                if (backendResponse.Status == ResponseStatus.OK) {
                    if (callback != null)
                        callback(backendResponse, builder.HandleContent(node[CONTENT_TAG]));
                } else {
                    if (callback != null)
                        callback(backendResponse, default(T));
                }
            } else {
                // The HTTP status is still read from the headers when present, while content is
                // empty and the timestamp is DateTime.MinValue.
                if (callback != null)
                    callback(new BackendResponse(ExtractHttpStatus(response.responseHeaders), ResponseStatus.KO, WWW_ERROR_CODE, response.error, string.Empty, DateTime.MinValue), default(T));
            }
        }));
    }

    /// <summary>
    /// XML variant with no envelope. Any reply without a WWW error counts as OK with
    /// WWW_SUCCESS_CODE and no timestamp, and its raw text goes to handler.HandleContent. On a
    /// transport error the callback receives a null document.
    /// </summary>
    private void MakeRequest(XMLHandler handler, Action<BackendResponse, XmlDocument> callback) {
        WWW www = handler.GenerateWWW();
        StartCoroutine(Request(www, (response) => {
            if (!CheckForErrors(response)) {
                BackendResponse backendResponse = new BackendResponse(ExtractHttpStatus(response.responseHeaders), ResponseStatus.OK, WWW_SUCCESS_CODE, string.Empty, string.Empty, DateTime.MinValue);
                if (callback != null) {
                    callback(backendResponse, handler.HandleContent(response.text));
                }
            } else {
                if (callback != null)
                    callback(new BackendResponse(ExtractHttpStatus(response.responseHeaders), ResponseStatus.KO, WWW_ERROR_CODE, response.error, string.Empty, DateTime.MinValue), null);
            }
        }));
    }

    /// <summary>
    /// The result is OK only when the envelope's result value equals OK_VALUE exactly. Any other
    /// value yields KO with the server's code, the text from TEXT_TAG and CONTENT_TAG's Value as
    /// the content string. Both branches keep the HTTP status from the headers and the envelope
    /// timestamp.
    /// </summary>
    private BackendResponse ExtractBackendResponse(WWW wwwResponse, JSONNode response) {
        BackendResponse backendResponse;
        if (response[RESPONSE_TAG].Value == Backend.OK_VALUE) {
            backendResponse = new BackendResponse(ExtractHttpStatus(wwwResponse.responseHeaders), ResponseStatus.OK, WWW_SUCCESS_CODE, string.Empty, string.Empty, GetTimestamp(response));
        } else {
            backendResponse = new BackendResponse(ExtractHttpStatus(wwwResponse.responseHeaders), ResponseStatus.KO, response[CODE_TAG].AsInt, response[TEXT_TAG].Value, response[CONTENT_TAG].Value, GetTimestamp(response));
        }
        return backendResponse;
    }

    /// <summary>
    /// Converts TIMESTAMP_TAG through TimeUtils.UnixTimeStampToDateTime. A value of 0 is treated as
    /// "no timestamp" and leaves DateTime.MinValue, so epoch 0 never turns into a real 1970 date.
    /// </summary>
    private DateTime GetTimestamp(JSONNode node) {
        DateTime timestamp = DateTime.MinValue;
        int epoch = node[TIMESTAMP_TAG].AsInt;
        if (epoch != 0) {
            timestamp = TimeUtils.UnixTimeStampToDateTime(epoch);
        }
        return timestamp;
    }

    /// <summary>
    /// True only when WWW reported an error string; the HTTP status code is not looked at here.
    /// </summary>
    protected bool CheckForErrors(WWW response) {
        return !string.IsNullOrEmpty(response.error);
    }

    /// <summary>
    /// Takes the second space-separated token of the status line. Example: "HTTP/1.1 200 OK" splits
    /// into three parts, and "200" has three characters and parses, giving HttpStatusCode.OK. A
    /// missing header, fewer than two tokens, a code that is not three characters long or one that
    /// is not a number all leave HttpStatusCode.Unused as the "unknown" marker.
    /// </summary>
    protected HttpStatusCode ExtractHttpStatus(Dictionary<string, string> headers) {
        HttpStatusCode statusCode = HttpStatusCode.Unused;
        if (headers.ContainsKey(STATUS)) {
            string[] status = headers[STATUS].Split(' ');
            int code;
            if (status.Length >= 2 && status[1].Length == "200".Length && int.TryParse(status[1], out code)) {
                statusCode = (HttpStatusCode) code;
            }
        }
        return statusCode;
    }

    /// <summary>
    /// Yielding the WWW suspends the coroutine until the download finishes. The callback then runs
    /// on Unity's main thread in that later frame.
    /// </summary>
    protected IEnumerator Request(WWW request, Action<WWW> callback) {
        yield return request;
        callback(request);
    }
}
