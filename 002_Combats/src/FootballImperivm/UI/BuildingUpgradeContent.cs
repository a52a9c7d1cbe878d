/*
 * Fills the body of an upgrade dialog with what a building's next level brings. That covers an
 * illustration of that level, a level transition line, progress bars chosen by building function
 * or type, extra info for heroes quarries and stadiums, the construction time, and a confirm
 * button showing the gold cost. Level indexes LevelProperties directly and is shown plus one, so a
 * building at Level 2 reads as upgrading from 3 to 4 and its next-level data sits at index Level +
 * 1. Every spawned entry is parented under a container and passed to Recycle in Dispose, which
 * runs on OnDisable, so the same instance can be set up again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FootballImperivm.UI
{
    public class BuildingUpgradeContent : DialogContent
    {
        /// <summary>
        /// Looked up by resource for icons: gold for the confirm button, and the generator's or
        /// stadium's resource for capacity bars.
        /// </summary>
        [Header( "Visual Data" )]
        public List<ResourceVisualData> resourceVisuals;
        public Sprite                   stadiumIcon;
        public Sprite                   defaultIcon;
        public Sprite                   trainingIcon;

        /// <summary>
        /// Primary colors fill the current value and secondary colors fill the extra next-level
        /// bar. The gold or mana pair is used for capacity entries and the default pair everywhere
        /// else.
        /// </summary>
        [Header( "Colors" )]
        public Color defaultBackgroundColor;
        public Color primaryDefaultColor;
        public Color secondaryDefaultColor;
        public Color primaryGoldColor;
        public Color secondaryGoldColor;
        public Color primaryManaColor;
        public Color secondaryManaColor;

        [Header( "Prefabs" )]
        public MessageDialog                   messageDialogPrefab;
        public ProgressEntryController         progressEntryPrefab;
        public StadiumUnlockedBuildingsController stadiumUnlockedBuildingsPrefab;
        public IconButton                      iconButtonPrefab;

        [Header( "References" )]
        public BuildingIllustrationController illustration;
        public RectTransform                  progressContainer;
        public Transform                      additionalInfoContainer;
        public Transform                      footerContainer;

        [Header( "String References" )]
        public Text levelTransitionText;
        public Text timeCostText;

        private static readonly string LEVEL                = "000.text.level";
        private static readonly string FROM_LEVEL_TO_LEVEL  = "upgrade.building.from.level.to.level";
        private static readonly string TRAINING_CAPACITY    = "038.text.training.capacity";
        private static readonly string PRODUCTION_RATE      = "000.text.production.rate";
        private static readonly string HOURS                = "000.text.hours";
        private static readonly string CAPACITY             = "000.text.capacity";
        private static readonly string GOLD_CAPACITY        = "038.text.gold.capacity";
        private static readonly string MANA_CAPACITY        = "038.text.mana.capacity";
        private static readonly string HEROES_QUARRY_UPDATE = "080.text.heros.quarry.update";

        /// <summary>
        /// Spawned in Setup, then recycled and cleared in Dispose.
        /// </summary>
        private IconButton okButton;

        #region Monobehaviour
        private void Awake()
        {
            // Deactivate container beforehand, so nothing strange happens before we set it up.
            if( additionalInfoContainer != null ) {
                additionalInfoContainer.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Disabling the dialog hands every spawned entry back to Recycle, so a later Setup starts
        /// from empty containers.
        /// </summary>
        private void OnDisable()
        {
            Dispose();
        }
        #endregion

        #region Public Methods

        public void Setup( Building building, Dialog dialog )
        {
            // The illustration shows the level reached after the upgrade.
            illustration.Setup( building, building.Level + 1 );

            BuildingConfiguration buildingConfiguration = Configuration.Instance.Buildings.GetConfiguration( building.Type );
            // Without a configuration only the close button and the body are set, and the texts,
            // bars and confirm button are left as they are.
            if( buildingConfiguration != null ) {
                dialog.Title = Configuration.Instance.Localization.GetText( buildingConfiguration.Name );

                //Try to manually map language strings from after to before.
                string[] levelSplit = Configuration.Instance.Localization.GetText( FROM_LEVEL_TO_LEVEL ).Split( '%' );

                // The localized template is split on '%'. The first piece is followed by the
                // current display level and the second by the next one, so a template "A%B" at
                // Level 2 gives "A 3 B 4". Pieces after the second are dropped, and with no '%'
                // the arrow form "3➜4" is used.
                if( levelSplit.Length > 1 ) {
                    levelTransitionText.text = $"{levelSplit[ 0 ]} {building.Level + 1} {levelSplit[ 1 ]} {building.Level + 2}";
                } else {
                    levelTransitionText.text = $"{building.Level + 1}➜{building.Level + 2}";
                }

                SetupProgressPanel( buildingConfiguration, building );
                SetupAdditionalInfo( buildingConfiguration, building );

                // Time and cost are read from the next level's properties, so an entry at Level +
                // 1 must exist.
                timeCostText.text = TimeUtils.GetVerboseTime( buildingConfiguration.LevelProperties[ building.Level + 1 ].ConstructionTime );

                // The confirm button is spawned into the footer with the next level's cost and the
                // gold icon.
                okButton                   = iconButtonPrefab.Spawn( footerContainer );
                okButton.ButtonType        = ButtonType.Positive;
                okButton.DefaultText       = buildingConfiguration.LevelProperties[ building.Level + 1 ].Cost.ToString();
                ResourceVisualData goldVis = resourceVisuals.Find( x => x.resource == Resource.Gold );
                okButton.SetIcon(  goldVis.sprite);
            }

            dialog.ShowCloseButton( true );
            dialog.SetBody( this );
        }
        #endregion

        #region Private Methods

        private void SetupAdditionalInfo( BuildingConfiguration buildingConfiguration, Building building )
        {
            if( additionalInfoContainer != null ) {
                if( building.Type == BuildingType.HeroesQuarry ) {
                    additionalInfoContainer.gameObject.SetActive( true );
                    MessageDialog message = messageDialogPrefab.Spawn();
                    message.transform.localScale = Vector3.one;
                    message.Message               = Configuration.Instance.Localization.GetText( HEROES_QUARRY_UPDATE );
                    message.transform.SetParent( additionalInfoContainer );
                } else if( building.Type == BuildingType.Stadium && StadiumUnlockedBuildingsController.CheckIfNeeded( building ) ) {
                    additionalInfoContainer.gameObject.SetActive( true );
                    StadiumUnlockedBuildingsController stadiumUnlockedBuildings = stadiumUnlockedBuildingsPrefab.Spawn();
                    stadiumUnlockedBuildings.Setup( building );
                    stadiumUnlockedBuildings.transform.SetParent( additionalInfoContainer );
                }
            }
        }

        private void SetupProgressPanel( BuildingConfiguration buildingConfiguration, Building building )
        {
            // The generator check comes first, so any building whose function is ResourceGenerator
            // gets production and capacity bars whatever its type. Stadium and TrainCircus have
            // their own layouts, and every other building shows only a level bar.
            if( buildingConfiguration.Function == BuildingFunction.ResourceGenerator ) {
                SetResourceGeneratorProgressPanel( buildingConfiguration, building );
            } else if( building.Type == BuildingType.Stadium ) {
                SetStadiumProgressPanel( buildingConfiguration, building );
            } else if( building.Type == BuildingType.TrainCircus ) {
                SetTrainCircusProgressPanel( buildingConfiguration, building );
            } else {
                SetBasicProgressPanel( buildingConfiguration, building );
            }
        }

        /// <summary>
        /// Adds a level bar with the stadium icon, then a gold capacity bar and then a mana
        /// capacity bar, in that order inside the container.
        /// </summary>
        private void SetStadiumProgressPanel( BuildingConfiguration buildingConfiguration, Building building )
        {
            // Level
            ProgressEntryController levelProgressEntryController = GetLevelProgressEntry( buildingConfiguration, building, stadiumIcon );
            levelProgressEntryController.transform.SetParent( progressContainer );


            // Gold Capacity  
            ProgressEntryController goldCapacityProgressEntryController = GetStadiumStorageProgressEntry( buildingConfiguration, building, Resource.Gold );
            goldCapacityProgressEntryController.transform.SetParent( progressContainer );

            // Mana Capacity
            ProgressEntryController manaCapacityProgressEntryController = GetStadiumStorageProgressEntry( buildingConfiguration, building, Resource.Mana );
            manaCapacityProgressEntryController.transform.SetParent( progressContainer );
        }

        private void SetResourceGeneratorProgressPanel( BuildingConfiguration buildingConfiguration, Building building )
        {
            // Production Rate
            ProgressEntryController productionProgressEntryController = progressEntryPrefab.Spawn();
            // Rates are taken for the current level, the next level and the last configured level,
            // and the last one sets the bar's maximum.
            int                     currentProduction                   = GetProductionRatePerHour( building.Type, building.Level );
            int                     nextLevelProduction                 = GetProductionRatePerHour( building.Type, building.Level + 1 );
            int                     maxProduction                       = GetProductionRatePerHour( building.Type, buildingConfiguration.LevelProperties.Count - 1 );

            // Only the first letter of the localized hours word is kept as the unit, and an empty
            // translation leaves no unit.
            string tempHour = Configuration.Instance.Localization.GetText( HOURS );
            if( tempHour.Length > 0 ) {
                tempHour = tempHour.Substring( 0, 1 );
            }

            // With 120 per hour now and 150 at the next level, the label reads 120+30 followed by
            // '/' and the unit letter. The bar fills to 120 of the maximum and the extra bar
            // reaches 150.
            productionProgressEntryController.Setup( Configuration.Instance.Localization.GetText( PRODUCTION_RATE ),
                $"{currentProduction}+{nextLevelProduction - currentProduction}/{tempHour}",
                maxProduction,
                currentProduction );

            productionProgressEntryController.SetIcon( defaultIcon );
            productionProgressEntryController.SetProgressBarColors( primaryDefaultColor, defaultBackgroundColor );
            productionProgressEntryController.AdditionalBar( secondaryDefaultColor, maxProduction, nextLevelProduction );
            productionProgressEntryController.transform.SetParent( progressContainer );

            // Capacity
            ProgressEntryController capacityProgressEntryController = progressEntryPrefab.Spawn();

            // This path needs the building object to be a ResourceGenerator, or the cast throws.
            var generator = ( ResourceGenerator )building;
            // Storage caps use the same current, next and last-level scheme, for the generator's
            // own resource.
            int maxStorage        = GetMaxStorage( generator.Type, generator.Level, generator.Resource );
            int maxStorageNext    = GetMaxStorage( generator.Type, generator.Level + 1, generator.Resource );
            int maxStorageMaximum = GetMaxStorage( generator.Type, buildingConfiguration.LevelProperties.Count - 1, generator.Resource );
            
            capacityProgressEntryController.Setup( Configuration.Instance.Localization.GetText( CAPACITY ),
                $"{maxStorage}+{maxStorageNext - maxStorage}",
                maxStorageMaximum,
                maxStorage );

            // With no visual entry for the resource, no icon is set on this entry.
            ResourceVisualData resourceVisualData = resourceVisuals.Find( x => x.resource == generator.Resource );
            if( resourceVisualData != null ) {
                capacityProgressEntryController.SetIcon( resourceVisualData.sprite );
            }

            // Mana generators get the mana colors, and any other resource gets the gold colors.
            capacityProgressEntryController.SetProgressBarColors( generator.Resource == Resource.Mana ? primaryManaColor : primaryGoldColor, defaultBackgroundColor );

            Color tempColor = generator.Resource == Resource.Mana ? secondaryManaColor : secondaryGoldColor;
            capacityProgressEntryController.AdditionalBar( tempColor, maxStorageMaximum, maxStorageNext );
            capacityProgressEntryController.transform.SetParent( progressContainer );
        }

        private void SetTrainCircusProgressPanel( BuildingConfiguration buildingConfiguration, Building building )
        {
            ProgressEntryController progressEntryController = progressEntryPrefab.Spawn();

            // Levels are shown from one, against the count of levels. Level 0 with 5 configured
            // levels reads 1➜2, with the bar at 1 of 5 and the extra bar at 2.
            int currentLevel = building.Level + 1;
            int maxLevel     = buildingConfiguration.LevelProperties.Count;
            progressEntryController.Setup( Configuration.Instance.Localization.GetText( TRAINING_CAPACITY ),
                $"{currentLevel}➜{currentLevel + 1}",
                maxLevel,
                currentLevel );

            progressEntryController.SetIcon( trainingIcon );
            progressEntryController.SetProgressBarColors( primaryDefaultColor, defaultBackgroundColor );
            progressEntryController.AdditionalBar( secondaryDefaultColor, maxLevel, currentLevel + 1 );
            progressEntryController.transform.SetParent( progressContainer );
        }

        private void SetBasicProgressPanel( BuildingConfiguration buildingConfiguration, Building building )
        {
            // Level
            ProgressEntryController levelProgressEntryController = GetLevelProgressEntry( buildingConfiguration, building );
            levelProgressEntryController.transform.SetParent( progressContainer );
        }

        /// <summary>
        /// Builds the level entry shared by the stadium and basic layouts, numbered the same way as
        /// the training layout, and uses defaultIcon when no icon is passed.
        /// </summary>
        private ProgressEntryController GetLevelProgressEntry( BuildingConfiguration buildingConfiguration, Building building, Sprite icon = null )
        {
            ProgressEntryController levelProgressEntryController = progressEntryPrefab.Spawn();

            int currentLevel = building.Level + 1;
            int maxLevel     = buildingConfiguration.LevelProperties.Count;
            levelProgressEntryController.Setup( Configuration.Instance.Localization.GetText( LEVEL ),
                $"{currentLevel}➜{currentLevel + 1}",
                maxLevel,
                currentLevel );

            levelProgressEntryController.AdditionalBar( secondaryDefaultColor, maxLevel, currentLevel + 1 );

            if( icon != null ) {
                levelProgressEntryController.SetIcon( icon );
            } else {
                levelProgressEntryController.SetIcon( defaultIcon );
            }

            levelProgressEntryController.SetProgressBarColors( primaryDefaultColor, defaultBackgroundColor );
            return levelProgressEntryController;
        }

        private ProgressEntryController GetStadiumStorageProgressEntry( BuildingConfiguration buildingConfiguration, Building building, Resource resource )
        {
            ProgressEntryController progressEntryController = progressEntryPrefab.Spawn();

            // A negative level is read as level 0 so the index is valid, and the next level's cap
            // is then read at index 1.
            int     currentLevel = building.Level > -1 ? building.Level : 0;
            // The last configured level's cap is the bar's maximum.
            int     maxStorage   = buildingConfiguration.LevelProperties[ buildingConfiguration.LevelProperties.Count - 1 ].GetStoreCap( resource );
            int     currentCap   = buildingConfiguration.LevelProperties[ currentLevel ].GetStoreCap( resource );
            int     nextCap      = buildingConfiguration.LevelProperties[ currentLevel + 1 ].GetStoreCap( resource );
            Sprite  sprite       = null;
            Color   primary;
            Color   secondary;
            string  text;
            
            ResourceVisualData capacityVisuals = resourceVisuals.Find( x => x.resource == resource );
            if( capacityVisuals != null ) {
                sprite = capacityVisuals.sprite;
            }

            // Gold gets the gold colors and text, and any other resource gets the mana ones; the
            // only callers pass Gold and Mana.
            if( resource == Resource.Gold ) {
                primary   = primaryGoldColor;
                secondary = secondaryGoldColor;
                text      = Configuration.Instance.Localization.GetText( GOLD_CAPACITY );
            } else {
                primary   = primaryManaColor;
                secondary = secondaryManaColor;
                text      = Configuration.Instance.Localization.GetText( MANA_CAPACITY );
            }

            // With a cap of 1000 now and 1500 at the next level, the label reads 1000+500.
            progressEntryController.Setup( text, $"{currentCap}+{nextCap - currentCap}", maxStorage, currentCap );
            progressEntryController.AdditionalBar( secondary, maxStorage, nextCap );
            progressEntryController.SetIcon( sprite );
            progressEntryController.SetProgressBarColors( primary, defaultBackgroundColor );

            return progressEntryController;
        }

        private int GetProductionRatePerHour( BuildingType buildingType, int buildingLevel )
        {
            // Level -1 returns 0 rather than indexing LevelProperties at -1.
            if( buildingLevel == -1 ) {
                return 0;
            }

            BuildingConfiguration buildingConfiguration = Configuration.Instance.Buildings.GetConfiguration( buildingType );
            // Only the first resource in the level's production list is counted. The rate is
            // multiplied by 3600, so 0.05 becomes 180.
            var generatorUpgrade = ( ResourceGeneratorUpgrade )buildingConfiguration.LevelProperties[ buildingLevel ];
            float productionRate = generatorUpgrade.GetProduction( generatorUpgrade.GetAvailableResourcesProduction()[ 0 ] );

            return Mathf.RoundToInt( productionRate * 60 * 60 ); //Per hour
        }

        private int GetMaxStorage( BuildingType buildingType, int buildingLevel, Resource resource )
        {
            if( buildingLevel == -1 ) {
                return 0;
            }

            BuildingConfiguration buildingConfiguration = Configuration.Instance.Buildings.GetConfiguration( buildingType );
            // The cast needs this level's properties to be a ResourceGeneratorUpgrade.
            var generatorUpgrade = ( ResourceGeneratorUpgrade )buildingConfiguration.LevelProperties[ buildingLevel ];
            return generatorUpgrade.GetStoreCap( resource );
        }

        private void Dispose()
        {
            // Each child is detached before it is recycled, which lowers childCount so the loop
            // reaches zero.
            while( progressContainer.childCount > 0 ) {
                Transform tempTransform = progressContainer.GetChild( 0 );
                tempTransform.SetParent( null );
                tempTransform.Recycle();
            }

            if( additionalInfoContainer != null ) {
                while( additionalInfoContainer.childCount > 0 ) {
                    Transform tempTransform = additionalInfoContainer.GetChild( 0 );
                    tempTransform.SetParent( null );
                    tempTransform.Recycle();
                }

                // The container is hidden again, as it is after Awake.
                additionalInfoContainer.gameObject.SetActive( false );
            }

            if( okButton != null ) {
                // The field is cleared so a second Dispose leaves the button alone.
                okButton.Dispose();
                okButton.Recycle();
                okButton = null;
            }
        }
        #endregion
    }
}
