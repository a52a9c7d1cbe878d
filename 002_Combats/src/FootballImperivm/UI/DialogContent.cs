/*
 * Defines the base type for dialog bodies, whose focus hooks do nothing unless a subclass
 * overrides them. It also defines a message body that wraps a Text and a LayoutElement on the same
 * object. The message body either lets its width follow the layout or pins it to a cached width,
 * and it returns to free width whenever it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FootballImperivm.UI
{
    public abstract class DialogContent : MonoBehaviour
    {
        public virtual void OnFocusGained()
        {
        }

        public virtual void OnFocusLost()
        {
        }
    }

    [RequireComponent( typeof( Text ), typeof( LayoutElement ) )]
    public class MessageDialog : DialogContent
    {
        /// <summary>
        /// Reset fills these references when the component is added in the editor, and they stay
        /// serialized but hidden.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Text message;

        [SerializeField]
        [HideInInspector] private LayoutElement layout;
        private                   RectTransform layoutRectTransform;

        private float cachedPreferredWidth = -1;

        public string Message
        {
            get
            {
                // Without a Text reference the getter returns an empty string and the setter
                // ignores the value.
                if( message != null ) {
                    return message.text;
                }

                return string.Empty;
            }
            set
            {
                if( message != null ) {
                    message.text = value;
                }
            }
        }

        public bool FreeWidth
        {
            // A preferred width of -1 tells Unity's layout system that the element sets no
            // preferred width.
            get { return layout.preferredWidth == -1f; }
            set
            {
                if( !value ) {
                    // Turning free width off restores the cached width, or else takes the current
                    // rect width once and caches it.
                    if( cachedPreferredWidth != -1f ) {
                        layout.preferredWidth = cachedPreferredWidth;
                    } else if( layoutRectTransform != null ) {
                        layout.preferredWidth = layoutRectTransform.sizeDelta.x;
                        cachedPreferredWidth  = layout.preferredWidth;
                    }
                } else {
                    layout.preferredWidth = -1f;
                }
            }
        }

        public float PreferredWidth
        {
            get { return layout.preferredWidth; }
            set
            {
                layout.preferredWidth = value;
                cachedPreferredWidth  = value;
            }
        }

        private void Reset()
        {
            message = GetComponent<Text>();
            layout  = GetComponent<LayoutElement>();
        }

        void Awake()
        {
            layoutRectTransform = layout.GetComponent<RectTransform>();
        }

        private void OnDisable()
        {
            FreeWidth = true;
        }
    }
}
