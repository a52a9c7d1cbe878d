/*
 * Overrides an Image's sprite to match a building's type and level. Clearing the override on
 * disable brings back the Image's own sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
namespace FootballImperivm.UI {
    public class BuildingIllustrationController : MonoBehaviour {
        
        public List<BuildingVisualData> buildingVisuals;

        public Image BuildingIllustration;

        void OnDisable() {
            BuildingIllustration.overrideSprite = null;
        }

        public void Setup(Building building) {
            Setup(building, building.Level);
        }
        public void Setup(Building building, int levelToIllustrate) {
            var buildingVisual = buildingVisuals.Find(x => x.buildingType == building.Type);
            if (buildingVisual != null) {
                // A negative level selects the destroyed sprite, and any other level indexes
                // sprites directly, so level 2 shows sprites[2].
                BuildingIllustration.overrideSprite = levelToIllustrate < 0 ? buildingVisual.destroyedSprite : buildingVisual.sprites[levelToIllustrate];
            }
        }
    }
}
