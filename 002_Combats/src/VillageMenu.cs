/*
 * Village HUD menu that shows builder usage, a count of claimable missions and a shield promo
 * banner, and lets the player buy constructors with shields. Once the Cache is initialized, it
 * fills the workers bar and missions hint. It then subscribes to cache construction, training and
 * mission events, to user changes and to the missions-click HUD event. Unsubscribe undoes these on
 * removal or destroy. Buying goes through a cost dialog; accepting it checks the shield balance,
 * and if shields are short it offers the shields shop.
 */
using System.Collections.Generic;
using System.Text;
using static Dialogs;
using static UIEvents;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VillageMenu : HudMenu
{
	public static readonly string DIALOG_901_TITLE = "901.text.title";
	public static readonly string DIALOG_901_CONTENT = "901.text.content";
	public static readonly string DIALOG_901_BUY = "text.buy";
	public static readonly MenuType MENU_TYPE = MenuType.Village;
	/// <summary>
	/// The resource bars the HUD shows while this menu is active.
	/// </summary>
	private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[3]
	{
		ResourceBar.Gold,
		ResourceBar.Mana,
		ResourceBar.Shields
	};
	public BarController workersBar;
	public RectTransform UnclaimedMissionsHint;
	public RectTransform PromoBanner;
	private int mLastWorkersCap = -1;
	/// <summary>
	/// The cost picked in BuyConstructors, kept here because the accept callback takes no
	/// arguments.
	/// </summary>
	private int mShieldCost;
	private Vector3 mLastCoinsPosition = Vector3.zero;
	/// <summary>
	/// Stored so StopListening receives the same delegate that StartListening registered.
	/// </summary>
	private UnityAction listenerMissionsClick;
	private Text mUnclaimedMissionsAmount;
	private RectTransform mCoinsBar;

	private void Awake()
	{
		mUnclaimedMissionsAmount = UnclaimedMissionsHint.GetComponentInChildren<Text>();
		// Requires HudController to exist at Awake. The promo banner is positioned relative to
		// this bar.
		mCoinsBar = Singleton<HudController>.Instance.resourceBarsPanel.coinsBar.GetComponent<RectTransform>();
	}

	private void OnDestroy()
	{
		Unsubscribe();
		Singleton<Cache>.Instance.OnInitialized.RemoveListener(Initialize);
	}

	private void Start()
	{
		if (Singleton<Cache>.Instance.IsInitialized)
		{
			Initialize();
		}
		// Added in both cases, so Initialize also runs on any later OnInitialized.
		Singleton<Cache>.Instance.OnInitialized.AddListener(Initialize);
	}

	private void Update()
	{
		// Repositions only while the banner is visible and the coins bar sits somewhere other than
		// mLastCoinsPosition.
		if (PromoBanner.gameObject.activeInHierarchy && mCoinsBar != null && mCoinsBar.position != mLastCoinsPosition)
		{
			RepositionPromoBanner();
		}
	}

	public void BuyConstructors()
	{
		int constructors = Singleton<Cache>.Instance.User.Constructors;
		if (constructors < Singleton<Configuration>.Instance.Constructors.MaxConstructors)
		{
			// The cost is indexed by the current count: a user with 2 constructors pays Cost[2]
			// for the third. At the maximum, Dialog_071 is shown instead.
			mShieldCost = Singleton<Configuration>.Instance.Constructors.Cost[constructors];
			Singleton<DefaultDialogManager>.Instance.ShowCostDialog(DialogId.Dialog_070, mShieldCost, OnBuyConstructorAccept, delegate
			{
			});
		}
		else
		{
			Singleton<DefaultDialogManager>.Instance.ShowDialogId(DialogId.Dialog_071);
		}
	}

	private void OnBuyConstructorAccept()
	{
		// Shields are checked again at accept time. If they fall short of the cost, dialog 901
		// offers to open the shields shop.
		if (Singleton<Cache>.Instance.User.Shields >= mShieldCost)
		{
			Singleton<Cache>.Instance.BuyConstructor();
		}
		else
		{
			Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(DIALOG_901_TITLE, DIALOG_901_CONTENT, DIALOG_901_BUY, OnBuyShieldsAccept, delegate
			{
			}, DialogId.Dialog_901);
		}
	}

	private void OnBuyShieldsAccept()
	{
		Singleton<HudController>.Instance.OpenMenu(MenuType.ShieldsShop);
	}

	private void OnMissionsClick()
	{
		Singleton<HudController>.Instance.OpenMenu(MenuType.Missions);
	}

	private void Initialize()
	{
		UpdateWorkersBar();
		UpdateMissionsHint(Singleton<Cache>.Instance.Missions);
		Subscribe();
	}

	public override ResourceBar[] GetBarsRequired()
	{
		return BARS_REQUIRED;
	}

	public override MenuType GetMenuType()
	{
		return MENU_TYPE;
	}

	public override string GetTitle()
	{
		return null;
	}

	public override void OnFocusGained()
	{
		base.OnFocusGained();
		ShowPromoInfo();
		RepositionPromoBanner();
	}

	public override void OnRemoval()
	{
		Unsubscribe();
	}

	private void OnUserChanged(User user)
	{
		if (user.Constructors != mLastWorkersCap)
		{
			UpdateWorkersBar();
		}
	}

	private void OnTrainingFinished(TrainingProcess process)
	{
		// Notifications appear only while this menu has focus.
		if (mOnFocus)
		{
			string message = Singleton<Configuration>.Instance.Localization.GetText(Notifications.TRAINING_FINISHED);
			Singleton<Notifications>.Instance.ShowNotification(message);
		}
	}

	private void OnConstructionEvent(ConstructionProcess process)
	{
		UpdateWorkersBar();
	}

	private void OnConstructionFinished(ConstructionProcess process)
	{
		if (mOnFocus)
		{
			// A level of 0 or below picks the completion text, and any higher level picks the
			// upgrade text.
			string message = ((process.Building.Level <= 0) ? Singleton<Configuration>.Instance.Localization.GetText(Notifications.CONSTRUCTION_COMPLETE) : Singleton<Configuration>.Instance.Localization.GetText(Notifications.CONSTRUCTION_UPGRADED));
			Singleton<Notifications>.Instance.ShowNotification(message);
		}
	}

	private void UpdateMissionsHint(List<Mission> missions)
	{
		if (mUnclaimedMissionsAmount == null)
		{
			return;
		}
		// Counts missions that are claimable but not yet claimed. Of 2 claimable missions with 1
		// already claimed, 1 is counted, and at 0 the hint is hidden.
		int count = missions.FindAll((Mission x) => x.CanBeClaimed && !x.HasBeenClaimed).Count;
		UnclaimedMissionsHint.gameObject.SetActive(count > 0);
		if (count > 0)
		{
			mUnclaimedMissionsAmount.text = count.ToString();
		}
	}

	private void UpdateWorkersBar()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int constructors = Singleton<Cache>.Instance.User.Constructors;
		// Shows busy over total: 5 constructors with 2 free display "3 / 5".
		stringBuilder.AppendFormat("{0} / {1}", constructors - Singleton<Cache>.Instance.FreeConstructors, constructors);
		workersBar.innerText.text = stringBuilder.ToString();
	}

	private void ShowPromoInfo()
	{
		if (Singleton<Cache>.Instance.Promo.Campaign == PromoCampaign.DoubleShields_2x1)
		{
			PromoBanner.gameObject.SetActive(true);
			Image bannerImage = PromoBanner.GetComponentInChildren<Image>();
			if (bannerImage != null)
			{
				CanvasGroup canvasGroup = bannerImage.GetComponent<CanvasGroup>();
				if (canvasGroup != null)
				{
					canvasGroup.alpha = 0f;
					canvasGroup.AlphaTo(1f, 0.5f, null, 0.1f);
				}
				// Stopping the named tween and resetting the scale first keeps repeated focus from
				// stacking tweens. The image then ping-pongs between scale 1 and 1.2.
				iTween.StopByName(bannerImage.gameObject, "promoTween");
				bannerImage.transform.localScale = Vector3.one;
				iTween.ScaleTo(bannerImage.gameObject, iTween.Hash("name", "promoTween", "scale", Vector3.one * 1.2f, "time", 0.5f, "delay", 0.5f, "easetype", EaseType.easeInOutBack.ToString(), "looptype", LoopType.pingPong.ToString()));
			}
		}
		else
		{
			PromoBanner.gameObject.SetActive(false);
		}
	}

	private void RepositionPromoBanner()
	{
		if (mCoinsBar != null)
		{
			Vector3[] corners = new Vector3[4];
			mCoinsBar.GetWorldCorners(corners);
			// The corners run bottom-left, top-left, top-right, bottom-right, so corners[3].x
			// minus corners[0].x is the bar's width, and the y term is its vertical middle. The
			// banner sits one width left of the bar's pivot, plus 0.5. For example, corners x 2 to
			// 6 and y 1 to 3 with pivot x 4 give (0.5, 2).
			Vector2 position = new Vector2(mCoinsBar.position.x - (corners[3].x - corners[0].x) + 0.5f, corners[3].y + (corners[2].y - corners[3].y) / 2f);
			PromoBanner.position = position;
		}
	}

	private void Subscribe()
	{
		listenerMissionsClick = OnMissionsClick;
		HudEventManager.StartListening(HudEvents.UserClickOnMissions, listenerMissionsClick);
		Singleton<Cache>.Instance.OnBuildingStart.AddListener(OnConstructionEvent);
		Singleton<Cache>.Instance.OnBuildingConstructionRejected.AddListener(OnConstructionEvent);
		Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnConstructionEvent);
		// OnBuildingFinish carries two listeners: the workers bar refresh and the completion
		// notification.
		Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnConstructionFinished);
		Singleton<Cache>.Instance.OnTrainingFinished.AddListener(OnTrainingFinished);
		Singleton<Cache>.Instance.OnMissionsRefreshed.AddListener(UpdateMissionsHint);
		Singleton<Cache>.Instance.User.OnUserChanged += OnUserChanged;
	}

	private void Unsubscribe()
	{
		HudEventManager.StopListening(HudEvents.UserClickOnMissions, listenerMissionsClick);
		// Unity's implicit bool is false for a missing or destroyed Cache, and then these listener
		// removals are skipped.
		if (Singleton<Cache>.Instance)
		{
			Singleton<Cache>.Instance.OnBuildingStart.RemoveListener(OnConstructionEvent);
			Singleton<Cache>.Instance.OnBuildingConstructionRejected.RemoveListener(OnConstructionEvent);
			Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnConstructionEvent);
			Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnConstructionFinished);
			Singleton<Cache>.Instance.OnTrainingFinished.RemoveListener(OnTrainingFinished);
			Singleton<Cache>.Instance.OnMissionsRefreshed.RemoveListener(UpdateMissionsHint);
			if (Singleton<Cache>.Instance.User != null)
			{
				Singleton<Cache>.Instance.User.OnUserChanged -= OnUserChanged;
			}
		}
	}
}
