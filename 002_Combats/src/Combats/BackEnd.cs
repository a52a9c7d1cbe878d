/*
 * Client for the game server. Each public call builds a request with one of the *Builder classes
 * and runs it as a coroutine on a single persistent component. It then parses the SimpleJSON reply
 * and reports to a callback. A reply succeeds only when the transport has no error and "res" is
 * "OK". Otherwise the callback gets null or false with the "tx" text, the "content" text and the
 * "code" number, or with the transport error and WWW_ERROR. Calls share state: playerId from the
 * device cache, opponentId saved by GetOpponent and battleId saved by BattleStarts. A battle
 * therefore runs GetOpponent, BattleStarts, RollD6 and HitFighter, then BattleEnds.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using System.Security;
using System.Collections.Generic;
using SimpleJSON;

namespace Combats{
	public class BackEnd : MonoBehaviour, IServerCommunication {
		/// <summary>
		/// Sent as the backendError argument when the transport itself failed, so callers can tell
		/// network errors from server refusals.
		/// </summary>
		public static string WWW_ERROR = "WWW Error";
		private static string APP_VERSION = "00.07";
		private static readonly string ID_COMBAT = "fighterID";
		private static readonly string FORCE_COMBAT = "force";
		protected string playerId;


		private static BackEnd instance;

		/// <summary>
		/// Sent with each opponent request and replaced by the server's "index" after each
		/// successful reply, so the first request of a session sends -1.
		/// </summary>
		private int lastOpponentIndex = -1;

		/// <summary>
		/// On first access this creates a GameObject and adds this component. Unity runs Awake
		/// inside AddComponent, so the object is already DontDestroyOnLoad when Initialize stores
		/// the device ID as playerId. Later accesses reuse the same instance across scene loads.
		/// </summary>
		public static BackEnd Instance{
			get {
				if (instance == null){
					var go = new GameObject("Backend Communicator");
					instance = go.AddComponent<BackEnd>();
					instance.Initialize(GetUserId());

				}
				return instance;
			}
		}

		void Awake(){
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Instance calls this once, so the cached user must exist before Instance is first read.
		/// </summary>
		public static string GetUserId(){
			return Singleton<Cache>.Instance.User.DeviceID;
		}

		protected void Initialize(string playerId){
			this.playerId = playerId;
		}

		/// <summary>
		/// Unlike the other calls, a transport failure here reports code -1, the same value sent on
		/// success.
		/// </summary>
		public void CheckUser(Action<bool, string, string, int> callback)
		{
			// The system language string fills the language, country code, language code and
			// notification language slots. The device type fills both the device code and device
			// type slots. Connection type is sent as the literal UNKNOWN.
			var builder = new CheckUserBuilder(playerId,
			                                   Application.systemLanguage.ToString(),
			                                   SystemInfo.deviceType.ToString(),
			                                   Application.systemLanguage.ToString(),
			                                   Application.systemLanguage.ToString(),
			                                   SystemInfo.deviceType.ToString(),
			                                   SystemInfo.deviceModel,
			                                   SystemInfo.graphicsDeviceVendor,
			                                   SystemInfo.operatingSystem,
			                                   Application.version,
			                                   "UNKNOWN",
			                                   Application.systemLanguage.ToString());
			
			var request = builder.GenerateWWW();
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						callback(true, string.Empty, string.Empty, -1);
					} else {
						callback(false, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(false, response.error, WWW_ERROR, -1);
				}
			}));
		}

		/*
		 * Retrieves the player with its current team. This callback will return
		 * null player if the backend request fails with the appropriate error strings
		 */
		public void GetPlayer(Action<User, string, string, int> callback)
		{
			ViewUser(playerId, delegate(User response, string msg, string backendError, int errorCode) {
				callback(response, msg, backendError, errorCode);
			});
		}

		/// <summary>
		/// Builds the User from "content" with ViewOpponentBuilder.ConstructUser and fetches no
		/// team or potions. Transport failures report code 0.
		/// </summary>
		public void ViewUser(string userId, Action<User, string, string, int> callback)
		{
			ViewUserBuilder builder = new ViewUserBuilder(userId);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						User user = ViewOpponentBuilder.ConstructUser(node["content"]);
						callback(user, string.Empty, string.Empty, -1);
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}
		/// <summary>
		/// Chains three requests: the user record, then GetTeam, which itself fetches potions. The
		/// User is built only after the team arrives. A failure at any step reaches the callback as
		/// null with that step's message and code.
		/// </summary>
		public void GetUser(string userId, Action<User, string, string, int> callback)
		{
			GetUserBuilder builder = new GetUserBuilder(userId);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {

						GetTeam(userId, delegate(Team teamResponse, string msg, string backendError, int errorCode) {
							if (teamResponse != null)
							{
								User user = GetUserBuilder.ConstructUser(node["content"], teamResponse);
								callback(user, msg, string.Empty, -1);
							}
							else
							{
								callback(null, msg, backendError, errorCode);
							}
						});

					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));

		}
	
		/// <summary>
		/// The team needs the potion list, so GetPotions runs only after the team reply is OK.
		/// ConstructTeam then combines the potions with the "str" and "pl" parts of the team
		/// content.
		/// </summary>
		public void GetTeam(string userId, Action<Team, string, string, int> callback){
			GetTeamBuilder builder = new GetTeamBuilder(userId);
			var request = builder.GenerateWWW();

			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						GetPotions(userId, delegate(List<Potion> potions, string msg, string backendError, int errorCode) {
							if (potions != null){
								Team team = GetTeamBuilder.ConstructTeam(potions, node["content"]["str"], node["content"]["pl"]);
								callback(team, string.Empty, string.Empty, -1);
							}
							else
							{
								callback(null, msg, backendError, errorCode);
							}
						});
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}

		public void GetPotions(string userId, Action<List<Potion>, string, string, int> callback)
		{
			GetPotionsBuilder builder = new GetPotionsBuilder(userId);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						List<Potion> potions = GetPotionsBuilder.ConstructPotions(node["content"]["pwu"]["spwu"]);
						callback(potions, string.Empty, string.Empty, -1);
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}

		/// <summary>
		/// Adapter over the virtual overload. It supplies a do-nothing pass-through action and
		/// always reports code -1, even on failure, because the inner callback has no code slot.
		/// </summary>
		public void GetOpponent(int gold, Action<Opponent, string, string, int> callback)
		{
			GetOpponent(gold, delegate(Opponent user, string msg, string backendError, Action<Opponent> callbackToIgnore) {
				callback(user, msg, backendError, -1);
			}, delegate(Opponent opponent) {});
		}

		/// <summary>
		/// callbackToReturn is never invoked here. It is handed back unchanged in every callback,
		/// so a caller or an override can carry it across the request.
		/// </summary>
		public virtual void GetOpponent(int gold, Action<Opponent, string, string, Action<Opponent>> callback, Action<Opponent> callbackToReturn)
		{
			NewOpponentBuilder builder = new NewOpponentBuilder(playerId, gold, lastOpponentIndex);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						string id = node["content"]["id"].Value;

						// Stored before the forced-opponent check, so the next request continues
						// from the server's index even when the ID is replaced.
						lastOpponentIndex = node["content"]["index"].AsInt;
						// A nonzero "force" pref replaces the server's opponent with the ID stored
						// under "fighterID" for this one call. Resetting the flag to 0 makes later
						// calls use the server's choice again.
						if (PlayerPrefs.GetInt(FORCE_COMBAT) != 0){
							id = PlayerPrefs.GetString(ID_COMBAT);
							PlayerPrefs.SetInt(FORCE_COMBAT, 0);
						}
						// BattleStarts reads this field, so it is set before ViewOpponent runs and
						// stays set even if that view fails.
						opponentId = id;

						ViewOpponent(id, delegate(Opponent opponentResponse, string msg, string backendError, int errorCode) {
							if(opponentResponse != null)
							{
								callback(opponentResponse, msg, backendError, callbackToReturn);
							} 
							else 
							{
								callback(null, msg, backendError, callbackToReturn);
							}
						});
					} else {
						callback(null, node["tx"].Value, node["content"].Value, callbackToReturn);
					}
				} else {
					callback(null, response.error, WWW_ERROR, callbackToReturn);
				}
			}));
		}

		private string opponentId;

		public void ViewOpponent(string opponentId, Action<Opponent, string, string, int> callback)
		{
			ViewOpponentBuilder builder = new ViewOpponentBuilder(playerId, opponentId);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSON.Parse(response.text);
					if (node["res"].Value == "OK") {
						User user = ViewOpponentBuilder.ConstructUser(node["content"]);
						int rewardedGold = node["content"]["reward_gold"].AsInt;
						int rewardedCups = node["content"]["reward_cups"].AsInt;

						Opponent opponentUser = new Opponent(user, rewardedGold, rewardedCups);
						callback(opponentUser, string.Empty, string.Empty, -1);
					}
					else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));

		}

		/// <summary>
		/// Set by BattleStarts and sent by RollD6, HitFighter and BattleEnds. It stays null until
		/// the first successful BattleStarts.
		/// </summary>
		private string battleId;

		/// <summary>
		/// Uses the opponentId left by the last GetOpponent. On failure the callback gets an empty
		/// battle ID and FieldSection.Left as placeholders, along with the message and backend
		/// text, and battleId keeps its previous value.
		/// </summary>
		public virtual void BattleStarts(Action<string, PlayField.FieldSection, string, string> callback)
		{
			NewBattleBuilder builder = new NewBattleBuilder(playerId, opponentId);
			var request = builder.GenerateWWW();

			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {

					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						battleId = node["content"]["bid"].Value;
						callback(battleId, NewBattleBuilder.ParseFieldSection(node["content"]), string.Empty, string.Empty);
					} else {
						callback(string.Empty, PlayField.FieldSection.Left, node["tx"].Value, node["content"].Value);
					}
				} else {
					callback(string.Empty, PlayField.FieldSection.Left, response.error, BackEnd.WWW_ERROR);
				}
			}));
		}

		public void RollD6(int amount, Action<List<int>, string, string, int> callback)
		{
			RollD6Builder builder = new RollD6Builder(playerId, battleId, amount);
			var request = builder.GenerateWWW();

			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						List<int> diceResult = RollD6Builder.ConstructDiceList(node["content"]);
						callback(diceResult, string.Empty, string.Empty, -1);
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}

		/// <summary>
		/// Sends the given user's id rather than playerId, so it can consume a potion for either
		/// side.
		/// </summary>
		public virtual void ConsumePotion(User user, Potion potion, Action<bool, string, string, int> callback)
		{

			ConsumePotionBuilder builder = new ConsumePotionBuilder(user.id, potion.id);
			var request = builder.GenerateWWW();
			
			StartCoroutine(Request(request, delegate(WWW response){
				if (!CheckForErrors(response)){
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK"){
						callback(true, string.Empty, string.Empty, -1);
					}
					else{
						callback(false, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				}
				else {
					callback(false, response.error, WWW_ERROR, 0);
				}
			}));
		}

		public virtual void HitFighter(User user, Fighter fighter, int damage, Action<Fighter, string, string, int> callback)
		{
			// Any user other than the local player counts as the opponent. For example, passing
			// the opponent's User sets opponent to true, while the request still carries playerId
			// as the sender.
			bool opponent = user.id == playerId ? false : true;
			HitFighterBuilder builder = new HitFighterBuilder(playerId, opponent, fighter.id, battleId, damage);
			var request = builder.GenerateWWW();

			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSON.Parse(response.text);
					if (node["res"].Value == "OK") {
						Fighter injuredFighter = GetTeamBuilder.ExtractFighter(node["content"]);
						callback(injuredFighter, string.Empty, string.Empty, -1);
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}

		/// <summary>
		/// The goals and hurt lists go to BattleEndsBuilder, which falls back to hurt counts when
		/// either goal count is negative. The reply becomes a Loot with gold, cups, bonus gold,
		/// gems, percentage and the raw bonus_ranking node.
		/// </summary>
		public virtual void BattleEnds(int visitorVirtualGoals, int localVirtualGoals, List<Fighter> opponentHurtFighters, List<Fighter> playerHurtFighters, 
		                               Potion playerUsedPotion, Potion opponentUsedPotion, Action<Loot, string, string, int> callback)
		{
			BattleEndsBuilder builder = new BattleEndsBuilder(playerId, battleId, visitorVirtualGoals, localVirtualGoals,
			                                                  opponentHurtFighters, playerHurtFighters,
			                                                  playerUsedPotion, opponentUsedPotion);
			var request = builder.GenerateWWW();

			StartCoroutine(Request(request, delegate(WWW response) {
				if (!CheckForErrors(response)) {
					JSONNode node = JSONNode.Parse(response.text);
					if (node["res"].Value == "OK") {
						Loot loot = new Loot(node["content"]["gold"].AsInt, node["content"]["cups"].AsInt, node["content"]["bonus_gold"].AsInt, node["content"]["bonus_gems"].AsInt, node["content"]["bonus_percentage"].AsInt, node["content"]["bonus_ranking"]);
						callback(loot, string.Empty, string.Empty, -1);
					} else {
						callback(null, node["tx"].Value, node["content"].Value, node["code"].AsInt);
					}
				} else {
					callback(null, response.error, WWW_ERROR, 0);
				}
			}));
		}

		/// <summary>
		/// True means the transport failed. A server refusal carries no error here and is caught by
		/// the "res" check instead.
		/// </summary>
		protected bool CheckForErrors(WWW response)
		{
			return (!string.IsNullOrEmpty(response.error));
		}

		/// <summary>
		/// Yielding a WWW suspends the coroutine until the download completes, so the callback
		/// always sees a finished request, whether it succeeded or failed.
		/// </summary>
		protected IEnumerator Request(WWW request, Action<WWW> callback) {
			yield return request;
			callback(request);
		}
	}
}
