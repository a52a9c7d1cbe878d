/*
 * Shows which buildings a stadium level unlocks. A static check reports whether any of four
 * building types has a positive unlocked amount at the stadium's level, and Setup spawns one slot
 * for each such type into the container. Spawned slots are kept in a list and recycled when the
 * object is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FootballImperivm.UI
{
    public class StadiumUnlockedBuildingsController : MonoBehaviour
    {
        /// <summary>
        /// Checked in this order, which is also the order in which slots appear.
        /// </summary>
        private static readonly BuildingType[] BUILDINGS_TO_CHECK = new BuildingType[] {
                                                                                           BuildingType.GoldMine,
                                                                                           BuildingType.ManaExtractor,
                                                                                           BuildingType.TrainCircus,
                                                                                           BuildingType.HeroesQuarry,
                                                                                       };


        [Header( "Prefabs" )]
        public UnlockedBuildingSlotController slotPrefab;

        [Header( "References" )]
        public RectTransform slotsContainer;

        private List<UnlockedBuildingSlotController> slotList = new List<UnlockedBuildingSlotController>();

        #region Monobehaviour
        private void OnDisable()
        {
            Dispose();
        }
        #endregion

        #region Static
        /// <summary>
        /// Returns false for any building that is not a stadium, and stops at the first type with
        /// something unlocked. BuildingUpgradeContent calls it before spawning this panel, so an
        /// empty panel is not shown.
        /// </summary>
        public static bool CheckIfNeeded( Building stadium )
        {
            bool canShowBuildings = false;
            if( stadium.Type == BuildingType.Stadium ) {
                BuildingsConfiguration buildingsConfiguration = Configuration.Instance.Buildings;
                for( int i = 0; !canShowBuildings && i < BUILDINGS_TO_CHECK.Length; i++ ) {
                    if( buildingsConfiguration.GetConfiguration( BUILDINGS_TO_CHECK[ i ] ).GetAmountUnlocked( stadium.Level ) > 0 ) {
                        canShowBuildings = true;
                    }
                }
            }

            return canShowBuildings;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the same test as CheckIfNeeded, so a stadium that passes that check gets at least
        /// one slot.
        /// </summary>
        public void Setup( Building stadium )
        {
            if( stadium.Type == BuildingType.Stadium ) {
                BuildingsConfiguration buildingsConfiguration = Configuration.Instance.Buildings;
                for( int i = 0; i < BUILDINGS_TO_CHECK.Length; i++ ) {
                    int amountUnlocked = buildingsConfiguration.GetConfiguration( BUILDINGS_TO_CHECK[ i ] ).GetAmountUnlocked( stadium.Level );
                    if( amountUnlocked > 0 ) {
                        UnlockedBuildingSlotController buildingSlot = slotPrefab.Spawn();
                        buildingSlot.transform.SetParent( slotsContainer );
                        buildingSlot.Setup( BUILDINGS_TO_CHECK[ i ], amountUnlocked );
                        // Dispose walks this list, not the container.
                        slotList.Add( buildingSlot );
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The list is cleared after recycling, so a later Setup does not recycle the same slots
        /// again.
        /// </summary>
        private void Dispose()
        {
            for( int i = 0; i < slotList.Count; i++ ) {
                slotList[ i ].Recycle();
            }

            slotList.Clear();
        }
        #endregion
    }
}
