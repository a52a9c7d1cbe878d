/*
 * The first scene: the loading screen (progress bar, tips and popup) and the GameLoader that
 * checks the game status and loads the village behind it.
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

		static void AddTips(Transform canvas)
		{
			Scenes.Add<LoadingTipsBehaviour>("Tips", canvas);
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
