using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FootballImperivm.UI {
    /// <summary>
    /// Class to identify the values to fill in the image and button
    /// </summary>
    public class IconButton : RichButton
    {

        public Image icon;
        
        /// <summary>
        /// Reference it Standard Code
        /// Use default Text an Image
        /// </summary>
        protected override void Reset()
        {
            base.Reset();
            var thisImages = GetComponentsInChildren<Image>();
            if (thisImages.Length > 1)
                icon = thisImages[1];

        }
        void Awake()
        {
            InitOnAwake();
        }

        /// <summary>
        /// Assign a sprite to displayed in the icon
        /// </summary>
        /// <param name="icon">Sprite to show in the icon</param>
        public void SetIcon(Sprite icon)
        {
            if (this.icon != null && icon != null)
            {
                this.icon.gameObject.SetActive(true);
                this.icon.overrideSprite = icon;
            }
            else if (this.icon != null)
                this.icon.gameObject.SetActive(false);
        }
        
        public override void Dispose()
        {
            base.Dispose();
            if(icon != null) {
                icon.overrideSprite = null;
                icon.gameObject.SetActive(false);
            }
        }

        protected override void InitOnAwake()
        {
            base.InitOnAwake();
            icon.gameObject.SetActive(false);
        }
    }
}
