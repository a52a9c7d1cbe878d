/*
 * Fills a dialog with a building's information. The title and description come from localized
 * configuration text, and a column of progress entries is spawned from a prefab into
 * progressContainer. Setup is the entry point: it picks a panel layout by building function or
 * type, hands itself to the dialog as the body and adds one positive button. Entries compare
 * current against maximum level, production rate or storage, read from the configuration's
 * per-level properties and from the cached user. Disabling the component recycles every spawned
 * entry, so the same content can be set up again for another building.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using FootballImperivm.UI;
using UnityEngine.Events;

namespace FootballImperivm.UI {
	public class BuildingInfoContent : DialogContent {
		[Header ("Visual Data")]
		public List<ResourceVisualData> resourceVisuals;
		public Sprite stadiumIcon;
		public Sprite defaultIcon;
		public Sprite trainingIcon;

		[Header ("Colors")]
		public Color defaultBackgroundColor;
		public Color defaultColor;
		public Color goldColor;
		public Color manaColor;

		[Header ("Prefabs")]
		public ProgressEntryController progressEntryPrefab;
		public RichButton positiveButton;

		[Header ("References")]
		public BuildingIllustrationController illustration;
		public RectTransform progressContainer;
		public Text buildingDescription;

		/// <summary>
		/// Localization keys resolved through GetText when labels are built.
		/// </summary>
		private static readonly string LEVEL = "000.text.level";
		private static readonly string TRAINING_CAPACITY = "038.text.training.capacity";
		private static readonly string PRODUCTION_RATE = "000.text.production.rate";
		private static readonly string HOURS = "000.text.hours";
		private static readonly string CAPACITY = "000.text.capacity";
		private static readonly string GOLD_CAPACITY = "038.text.gold.capacity";
		private static readonly string MANA_CAPACITY = "038.text.mana.capacity";

		/// <summary>
		/// Clearing on disable keeps entries from a previous building from piling up under the next
		/// Setup.
		/// </summary>
		private void OnDisable () {
			Dispose ();
		}

		/// <summary>
		/// If the building type has no configuration, the title, description and progress entries
		/// are skipped, but the body and accept button are still added.
		/// </summary>
		public void Setup (Building building, Dialog dialog) {
			illustration.Setup (building);
			BuildingConfiguration buildingConfiguration = Singleton<Configuration>.Instance.Buildings.GetConfiguration(building.Type);
			if (buildingConfiguration != null) {
				dialog.Title = Singleton<Configuration>.Instance.Localization.GetText (buildingConfiguration.Name);
				buildingDescription.text = Singleton<Configuration>.Instance.Localization.GetText (buildingConfiguration.Description);
				SetupProgressPanel (buildingConfiguration, building);
			}
			// The close button is hidden, which leaves the accept button as the visible way to
			// dismiss the dialog.
			dialog.ShowCloseButton (false);
			dialog.SetBody (this);

			var okay = positiveButton.Spawn ();
			okay.ButtonType = ButtonType.Positive;
			// The handler is empty. Dialog.AddButton also subscribes its own click handler, which
			// closes the dialog while CloseOnButtonClick is true.
			dialog.AddButton (okay, Singleton<Configuration>.Instance.Localization.GetText (Localisation.ACCEPT), delegate {});
		}

		/// <summary>
		/// Function is checked before type, so any resource generator gets the generator layout
		/// whatever its type. Stadium and TrainCircus come next, and everything else gets a single
		/// level entry.
		/// </summary>
		private void SetupProgressPanel(BuildingConfiguration buildingConfiguration, Building building) {
			if (buildingConfiguration.Function == BuildingFunction.ResourceGenerator) {
				SetResourceGeneratorProgressPanel(buildingConfiguration, building);
			} else if (building.Type == BuildingType.Stadium) {
				SetStadiumProgressPanel(buildingConfiguration, building);
			} else if (building.Type == BuildingType.TrainCircus) {
				SetTrainCircusProgressPanel(buildingConfiguration, building);
			} else {
				SetBasicProgressPanel(buildingConfiguration, building);
			}
		}

		private void SetStadiumProgressPanel(BuildingConfiguration buildingConfiguration, Building building) {
			var buildingLevelProgress = GetLevelProgressEntry(buildingConfiguration, building, stadiumIcon);
			buildingLevelProgress.transform.SetParent(progressContainer);

			var goldStorageProgress = GetStadiumStorageProgressEntry(buildingConfiguration, building, Resource.Gold);
			goldStorageProgress.transform.SetParent(progressContainer);

			var manaStorageProgress = GetStadiumStorageProgressEntry(buildingConfiguration, building, Resource.Mana);
			manaStorageProgress.transform.SetParent(progressContainer);
		}

		/// <summary>
		/// Builds two entries: hourly production at the current level against the rate at the top
		/// configured level (index Count - 1), then stored quantity against the current level's
		/// cap.
		/// </summary>
		private void SetResourceGeneratorProgressPanel(BuildingConfiguration buildingConfiguration, Building building) {
			var productionRateProgress = progressEntryPrefab.Spawn();
			var currentProduction = GetProductionRatePerHour(building.Type, building.Level);
			var maxProduction = GetProductionRatePerHour(building.Type, buildingConfiguration.LevelProperties.Count - 1);
			// Only the first character of the localized hours text is kept as the suffix. For
			// example, "hours" gives "h", and a rate of 120 shows as "120/h".
			var postFixText = Singleton<Configuration>.Instance.Localization.GetText(HOURS);
			// The length check keeps Substring from throwing on an empty localized string; the
			// suffix then stays empty.
			if (postFixText.Length > 0) {
				postFixText = postFixText.Substring(0, 1);
			}
			productionRateProgress.Setup(Singleton<Configuration>.Instance.Localization.GetText(PRODUCTION_RATE), string.Format("{0}/{1}", currentProduction, postFixText), maxProduction, currentProduction);
			productionRateProgress.SetIcon(defaultIcon);
			productionRateProgress.SetProgressBarColors(defaultColor, defaultBackgroundColor);
			productionRateProgress.transform.SetParent(progressContainer);
			// Buildings with the ResourceGenerator function are expected to be ResourceGenerator
			// instances here, since the result is dereferenced without a null check.
			var resourceGenerator = building as ResourceGenerator;

			var storageProgress = progressEntryPrefab.Spawn();
			var maxStorage = GetMaxStorage(resourceGenerator.Type, resourceGenerator.Level, resourceGenerator.Resource);
			var currentStorage = resourceGenerator.StoredQuantity;
			storageProgress.Setup(Singleton<Configuration>.Instance.Localization.GetText(CAPACITY), maxStorage, currentStorage);
			// The icon is set only when a visual matches the resource; otherwise the prefab's own
			// icon remains.
			ResourceVisualData resourceVisual = resourceVisuals.Find(x => x.resource == resourceGenerator.Resource);
			if (resourceVisual != null) {
				storageProgress.SetIcon(resourceVisual.sprite);
			}
			// Any resource other than Mana gets the gold color.
			var progressBarColor = resourceGenerator.Resource == Resource.Mana ? manaColor : goldColor;
			storageProgress.SetProgressBarColors(progressBarColor, defaultBackgroundColor);
			storageProgress.transform.SetParent(progressContainer);
		}

		/// <summary>
		/// Shows the 1-based level over the number of configured levels. For example, Level 2 with
		/// 5 level entries gives "3 / 5" and a bar at 3 of 5.
		/// </summary>
		private void SetTrainCircusProgressPanel(BuildingConfiguration buildingConfiguration, Building building) {
			var maxLevel = buildingConfiguration.LevelProperties.Count;
			var level = building.Level + 1;
			var progress = progressEntryPrefab.Spawn ();
			progress.Setup (Singleton<Configuration>.Instance.Localization.GetText (TRAINING_CAPACITY), string.Format ("{0} / {1}", level, maxLevel),  maxLevel, level);
			progress.SetIcon (trainingIcon);
			progress.SetProgressBarColors (defaultColor, defaultBackgroundColor);
			progress.transform.SetParent (progressContainer);
		}

		private void SetBasicProgressPanel(BuildingConfiguration buildingConfiguration, Building building) {
			var progress = GetLevelProgressEntry(buildingConfiguration, building);
			progress.transform.SetParent(progressContainer);
		}

		/// <summary>
		/// Level is 0-based, with -1 meaning not built, so adding 1 gives the shown level. Level 0
		/// with 4 level entries shows 1 of 4, and an unbuilt building shows 0. The entry is
		/// returned unparented; callers attach it to progressContainer. Without an icon argument,
		/// defaultIcon is used.
		/// </summary>
		private ProgressEntryController GetLevelProgressEntry(BuildingConfiguration buildingConfiguration, Building building, Sprite icon = null) {
			var progress = progressEntryPrefab.Spawn ();
			var level = building.Level + 1;
			var maxLevel = buildingConfiguration.LevelProperties.Count;
			progress.Setup (Singleton<Configuration>.Instance.Localization.GetText (LEVEL), maxLevel, level);
			if (icon != null) {
				progress.SetIcon (icon);
			} else {
				progress.SetIcon (defaultIcon);
			}
			progress.SetProgressBarColors (defaultColor, defaultBackgroundColor);
			return progress;
		}

		/// <summary>
		/// A level of -1 is clamped to 0 so the LevelProperties index stays valid. The cap comes
		/// from that level, but the current amount is the user's total stored gold or mana from the
		/// cache, not the building's own. Any non-gold resource is treated as mana for color and
		/// label.
		/// </summary>
		private ProgressEntryController GetStadiumStorageProgressEntry(BuildingConfiguration buildingConfiguration, Building building, Resource resource) {
			var storageProgress = progressEntryPrefab.Spawn();
			var level = building.Level > -1 ? building.Level : 0;
			var maxStorage = buildingConfiguration.LevelProperties[level].GetStoreCap(resource);
			var currentStorage = resource == Resource.Gold ? Singleton<Cache>.Instance.User.GoldStored : Singleton<Cache>.Instance.User.ManaStored;
			Sprite progressIcon = null;
			ResourceVisualData resourceVisual = resourceVisuals.Find(x => x.resource == resource);
			if (resourceVisual != null) {
				progressIcon = resourceVisual.sprite;
			}
			Color progressColor;
			string progressLabel;
			if (resource == Resource.Gold) {
				progressColor = goldColor;
				progressLabel = Singleton<Configuration>.Instance.Localization.GetText(GOLD_CAPACITY);
			} else {
				progressColor = manaColor;
				progressLabel = Singleton<Configuration>.Instance.Localization.GetText(MANA_CAPACITY);
			}
			// The value text shows only the cap, while the bar shows current against cap.
			storageProgress.Setup(progressLabel, maxStorage.ToString(), maxStorage, currentStorage);
			storageProgress.SetIcon(progressIcon);
			storageProgress.SetProgressBarColors(progressColor, defaultBackgroundColor);


			return storageProgress;
		}

		/// <summary>
		/// Returns 0 for an unbuilt building (level -1). Otherwise it takes the production of the
		/// first resource in the level's production list, multiplies by 60*60 and rounds to the
		/// nearest int. For example, 0.5 gives 1800. The level's properties must be a
		/// ResourceGeneratorUpgrade.
		/// </summary>
		private int GetProductionRatePerHour(BuildingType buildingType, int buildingLevel) {
			if (buildingLevel == -1) { //Doesnt exists yet
				return 0;
			}
			return Mathf.RoundToInt(
				(Singleton<Configuration>.Instance.Buildings.GetConfiguration(buildingType).LevelProperties[buildingLevel] as ResourceGeneratorUpgrade)
				.GetProduction((Singleton<Configuration>.Instance.Buildings.GetConfiguration(buildingType).LevelProperties[buildingLevel] as ResourceGeneratorUpgrade).GetAvailableResourcesProduction()[0])*60*60);
		}

		/// <summary>
		/// Store cap for the resource at the given level, or 0 when the building is unbuilt (-1).
		/// </summary>
		private int GetMaxStorage(BuildingType buildingType, int buildingLevel, Resource resource) {
			if (buildingLevel == -1) {
				return 0;
			}
			return (Singleton<Configuration>.Instance.Buildings.GetConfiguration(buildingType).LevelProperties[buildingLevel] as ResourceGeneratorUpgrade).GetStoreCap(resource);
		}

		/// <summary>
		/// Each child is detached before recycling so childCount falls and the loop, which always
		/// takes index 0, ends.
		/// </summary>
		private void Dispose() {
			if (progressContainer != null) {
				while (progressContainer.childCount > 0) {
					var child = progressContainer.GetChild(0);
					child.SetParent(null);
					child.Recycle<Transform>();
				}
			}
		}
	}
}
