/*
 * Fills one entry of the stadium unlock list with a building's picture, its localized name and a
 * "+N" unlocked count. All three are cleared when the entry is disabled, so a reused slot starts
 * blank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FootballImperivm.UI
{
    public class UnlockedBuildingSlotController : MonoBehaviour
    {
        [Header( "Visuals" )]
        public List<BuildingVisualData> buildingVisuals;

        [Header( "References" )]
        public Text  amountUnlockedText;
        public Image buildingIllustration;
        public Text  buildingNameText;

        #region Monobehaviour
        private void Awake()
        {
            // Deactivate illustration beforehand, so nothing strange happens before we set it up.
            if( buildingIllustration != null ) {
                buildingIllustration.gameObject.SetActive( false );
            }
        }

        private void OnDisable()
        {
            Dispose();
        }
        #endregion

        #region Public Methods
        public void Setup( BuildingType building, int amountUnlocked )
        {
            // With no visual entry for the type, the illustration stays hidden, as Awake and
            // Dispose leave it. Otherwise the first sprite is shown through overrideSprite.
            BuildingVisualData visualData = buildingVisuals.Find( x => x.buildingType == building );
            if( visualData != null ) {
                buildingIllustration.gameObject.SetActive( true );
                buildingIllustration.overrideSprite = visualData.sprites[ 0 ];
            }

            buildingNameText.text    = Configuration.Instance.Localization.GetText( Configuration.Instance.Buildings.GetConfiguration( building ).Name );
            // An amount of 3 is shown as +3.
            amountUnlockedText.text = $"+{amountUnlocked}";
        }
        #endregion

        #region Private Methods
        private void Dispose()
        {
            // Each reference is null-checked here, as in Awake, so a slot with unassigned
            // references can still be disabled.
            if( buildingIllustration != null ) {
                buildingIllustration.gameObject.SetActive( false );
            }

            if( buildingNameText != null ) {
                buildingNameText.text = String.Empty;
            }

            if( amountUnlockedText != null ) {
                amountUnlockedText.text = String.Empty;
            }
        }
        #endregion
    }
}
