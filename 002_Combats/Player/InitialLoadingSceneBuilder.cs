/*
 * The first scene: the loading screen (progress bar, tips and popup), the GameLoader that
 * checks the game status and loads the village behind it, and the analytics.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static class InitialLoadingSceneBuilder
	{
		public static void Build()
		{
			Transform prefabs = Scenes.PrefabHolder();
			AddAnalytics(prefabs);
			EventSystem events = Scenes.Add<EventSystem>("EventSystem");
			CanvasGroup canvas = AddCanvas();
			LoadingPopup popup = AddPopup(canvas.transform, prefabs);
			AddTips(canvas.transform);
			AddLoader(canvas, popup, events);
		}

		static CanvasGroup AddCanvas()
		{
			CanvasGroup canvas = Scenes.Add<CanvasGroup>("Canvas");
			canvas.gameObject.AddComponent<Canvas>();
			return canvas;
		}

		/// <summary>
		/// The popup of the loading screens, with its button prefabs (a label each).
		/// </summary>
		public static LoadingPopup AddPopup(Transform canvas, Transform prefabs)
		{
			LoadingPopup popup = Scenes.Add<LoadingPopup>("Popup", canvas);
			popup.RegularButton = Scenes.Add<Button>("RegularButton", prefabs);
			Scenes.Add<Text>("Text", popup.RegularButton.transform);
			popup.FacebookButton = Scenes.Add<Button>("FacebookButton", prefabs);
			Scenes.Add<Text>("Text", popup.FacebookButton.transform);
			return popup;
		}

		// The tip of the loading screen: its panel shows once a tip is chosen.
		static void AddTips(Transform canvas)
		{
			LoadingTipsBehaviour tips = Scenes.Add<LoadingTipsBehaviour>("Tips", canvas);
			tips.tipPanel = new GameObject("TipPanel");
			tips.tipPanel.transform.SetParent(tips.transform, false);
			tips.tipText = Scenes.Add<Text>("TipText", tips.tipPanel.transform);
			tips.tipPanel.SetActive(false);
		}

		// The analytics, kept from the first scene on, with the analytics plug-in's prefab.
		static void AddAnalytics(Transform prefabs)
		{
			Scenes.Add<AnalyticsManager>("AnalyticsManager").AnalyticsPrefab = Scenes.Add<GoogleAnalyticsV4>("GoogleAnalytics", prefabs);
		}

		static void AddLoader(CanvasGroup canvas, LoadingPopup popup, EventSystem events)
		{
			GameLoader loader = Scenes.Add<GameLoader>("GameLoader");
			loader.LoadingSceneName = Scenes.InitialLoading;
			loader.VillageSceneName = Scenes.Village;
			loader.MigrationSceneName = Scenes.Migration;
			loader.Popup = popup;
			loader.CanvasGroup = canvas;
			loader.EventSystem = events;
			loader.mProgressBar = Scenes.Add<Slider>("ProgressBar", canvas.transform);
			loader.mProgresAmount = Scenes.Add<Text>("ProgressAmount", canvas.transform);
			loader.permissionLanguages = new[] { SystemLanguage.English };
			loader.permissionLocalization = new[] { new LoadingPopupTexts { Title = "Permission",
				Message = "The game reads the phone state to know your device.", Button = "OK" } };
			loader.languages = new[] { SystemLanguage.English };
			loader.localization = new[] { new LoadingPopupTexts { Title = "No connection",
				Message = "The server cannot be reached. Try again later.", Button = "Try again" } };
		}
	}
}
