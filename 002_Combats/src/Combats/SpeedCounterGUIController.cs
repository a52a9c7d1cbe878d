/*
 * Runs a combat speed panel. Start makes the container transparent, hides the panel and speed
 * label, and places the panel at InitialPosition. ShowPanel fades and scales the whole widget in,
 * pauses, then slides the panel to FinalPosition while the speed label shrinks and fades away.
 * AddSpeed keeps a running total for each side and writes it to that side's label.
 * ResolveInitiative reads those totals, so speeds must be added before it runs; it moves, recolors
 * and resizes each side's label. Both fades in ShowPanel go through widgetsToScaleAlpha, which is
 * refilled before each tween so that UpdateWidgetsAlpha changes only the intended CanvasGroups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Combats
{
    public class SpeedCounterGUIController : MonoBehaviour
    {
        [Header("Display Panel")]
        public RectTransform displayPanel;
        /// <summary>
        /// Shared by the panel slide, the label shrink and the label fade-out in ShowPanel, so all
        /// three finish together.
        /// </summary>
        public float displacementTime;
        public EaseType displacementTweenType;
        /// <summary>
        /// These three positions are local to displayPanel's parent. Start assigns InitialPosition
        /// directly, and the tweens convert the others with the parent's TransformPoint because
        /// iTween MoveTo with a plain position works in world space.
        /// </summary>
        public Vector3 InitialPosition;
        public Vector3 FinalPosition;
        public Vector3 HidePosition;
        public EaseType showEasing;
        /// <summary>
        /// Extra pause after the scale-in finishes and before the panel starts to slide.
        /// </summary>
        public float restTime;

        public RectTransform visitorLabelContainer;
        public RectTransform localLabelContainer;

        [Header("Speed Label")]
        public CanvasGroup speedLabel;

        [Header("Speed Values")]
        public Text visitorLabel;
        public Text localLabel;

        [Header("Resolution Values")]
        public float resolutionTweeningTime;
        public float resolutionLabelDisplacement;
        public EaseType resolutionDisplacementEaseType;
        public Color attackColor;
        public Color defenseColor;

        //Implicit
        private CanvasGroup containerWidget;
        /// <summary>
        /// Used both as the ScaleFrom start and the label shrink target; with a local scale of 1
        /// the widget grows from 0.3 to 1.
        /// </summary>
        public float initialScaleFactor = 0.3f;
        public float scalingTime = 3f;

        /// <summary>
        /// CanvasGroups whose alpha the current ValueTo tween drives; swapped between the fade-in
        /// and the fade-out.
        /// </summary>
        private List<CanvasGroup> widgetsToScaleAlpha = new List<CanvasGroup>();
        /// <summary>
        /// Totals start at 0 and only grow, because AddSpeed ignores non-positive amounts.
        /// </summary>
        private int mVisitorSpeed;
        private int mLocalSpeed;

        //-------------------------------------------------------- Monobehaviour method

        void Start()
        {
            // Needs a CanvasGroup on this object; alpha 0 keeps everything invisible until
            // ShowPanel fades it in.
            containerWidget = GetComponent<CanvasGroup>();
            containerWidget.alpha = 0f;

            gameObject.Init();

            displayPanel.gameObject.Init();
            displayPanel.gameObject.SetActive(false);

            speedLabel.gameObject.Init();
            speedLabel.gameObject.SetActive(false);

            displayPanel.transform.localPosition = InitialPosition;
		}

        //-------------------------------------------------------- Public API method

        /// <summary>
        /// Coroutine to show the panel
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator ShowPanel()
        {
            //--Show Panel
            displayPanel.gameObject.SetActive(true);
            speedLabel.gameObject.SetActive(true);

            //--Add widget to scale alpha
            widgetsToScaleAlpha.Clear();
            // Only the container fades in here; its alpha also covers the panel and label if they
            // sit under it.
            widgetsToScaleAlpha.Add(containerWidget);

            //--Scale alpha
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", scalingTime,
                "onupdate", "UpdateWidgetsAlpha"));

            //--Scale in the panel
            iTween.ScaleFrom(gameObject, iTween.Hash(
                "scale", transform.localScale * initialScaleFactor,
                "time", scalingTime,
                "easetype", showEasing.ToString()));

            //--Wait to continue
            yield return new WaitForSeconds(scalingTime + restTime);

            //--Move Panel
            iTween.MoveTo(displayPanel.gameObject, iTween.Hash(
                "position", displayPanel.transform.parent.TransformPoint(FinalPosition),
                "time", displacementTime,
                "easetype", displacementTweenType.ToString()));

            //--Scale out the label
            iTween.ScaleTo(speedLabel.gameObject, iTween.Hash(
                "scale", speedLabel.transform.localScale * initialScaleFactor,
                "time", displacementTime,
                "easetype", showEasing.ToString()));

            //--Add widget to scale alpha
            widgetsToScaleAlpha.Clear();
            // By this point the fade-in has ended, because the wait covered scalingTime plus
            // restTime. Swapping the list to the label alone lets the 1 to 0 fade leave the
            // container visible.
            widgetsToScaleAlpha.Add(speedLabel);

            //--Scale alpha
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "time", displacementTime,
                "onupdate", "UpdateWidgetsAlpha"));

            //--Wait to deactivate label
            yield return new WaitForSeconds(displacementTime + 0.1f);

            //--Disable label
            speedLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds the speed to the initial speed
        /// </summary>
        /// <param name="visitor">Visitor amount to add</param>
        /// <param name="local">Local amount to add</param>
        public void AddSpeed(int visitor, int local)
        {
            // Each side is updated on its own; the helper returns the new total, which replaces
            // the stored one.
            mVisitorSpeed = AddSpeed(visitor, mVisitorSpeed, visitorLabel);
            mLocalSpeed = AddSpeed(local, mLocalSpeed, localLabel);
        }

        /// <summary>
        /// Resolves the initiative: the faster side attacks, ties go to the visitor
        /// </summary>
        public IEnumerator ResolveInitiative()
        {
            // The two conditions cover every case, so exactly one side attacks. At 5 against 5 the
            // visitor attacks and the local side defends; at 4 against 6 only the local side
            // attacks.
            var visitorRole = mVisitorSpeed >= mLocalSpeed ? CombatRole.Attack : CombatRole.Defense;

            var localRole = mLocalSpeed > mVisitorSpeed ? CombatRole.Attack : CombatRole.Defense;

            TweenResolution(visitorLabelContainer, visitorLabel, visitorRole);
            TweenResolution(localLabelContainer, localLabel, localRole);

            // Lets a caller that yields on this coroutine resume once the resolution tweens are
            // done.
            yield return new WaitForSeconds(resolutionTweeningTime);
        }

        /// <summary>
        /// Hides the panel by moving it to the hide position.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="easing">Easing.</param>
        public IEnumerator HidePanel(float time, EaseType easing = EaseType.easeInOutQuad)
        {
            iTween.MoveTo(displayPanel.gameObject, iTween.Hash(
                "position", displayPanel.transform.parent.TransformPoint(HidePosition),
                "time", time,
                "easetype", easing.ToString()));

            yield return new WaitForSeconds(time);

            // Deactivated only after the slide has had its full time; ShowPanel activates it
            // again.
            displayPanel.gameObject.SetActive(false);
        }
        //-------------------------------------------------------- Helper method

        /// <summary>
        /// Animates the different resolution labels
        /// </summary>
        /// <param name="container">Container</param>
        /// <param name="label">Label</param>
        /// <param name="role">Role</param>
        private void TweenResolution(RectTransform container, Text label, CombatRole role)
        {
            Color textColor = role == CombatRole.Attack ? attackColor : defenseColor;

            label.ColorTo(textColor, resolutionTweeningTime);

            var selectedDisplacementY = resolutionLabelDisplacement;
            // The attacker's label rises and grows and the defender's sinks and shrinks. With
            // displacement 20 and font size 30, the attacker moves up 20 units to size 45, and the
            // defender moves down 20 to size 15.
            var selectedFontSizeOffset = 15;

            if (role == CombatRole.Defense)
            {
                selectedDisplacementY *= -1;
                selectedFontSizeOffset *= -1;
            }

            // The offset is relative to the container's current world position, so each further
            // call moves it again.
            container.gameObject.MoveTo(container.position + Vector3.up * selectedDisplacementY, resolutionTweeningTime, 0f, resolutionDisplacementEaseType);
            label.FontSizeTo(label.fontSize + selectedFontSizeOffset, resolutionTweeningTime);
        }

        /// <summary>
        /// Adds the speed to the given value.
        /// </summary>
        /// <returns>The speed.</returns>
        /// <param name="value">Value.</param>
        /// <param name="currentValue">Current value.</param>
        /// <param name="label">Label.</param>
        private int AddSpeed(int value, int currentValue, Text label)
        {
            // With a total of 3, adding 4 returns 7 and sets the label to "7". Adding -2 or 0
            // returns 3 and leaves the label unchanged.
            var speed = currentValue;

            //--If the value to sum is greater than 0
            if (value > 0)
            {
                speed += value;

                //--Update the label
                label.text = speed.ToString();
            }

            return speed;
        }

        /// <summary>
        /// Updates the alpha of the widget
        /// </summary>
        /// <param name="value">Value.</param>
        private void UpdateWidgetsAlpha(float value)
        {
            // iTween calls this by name through the "onupdate" parameter, so renaming it stops the
            // fades without a compile error.
            for (int i = 0; i < widgetsToScaleAlpha.Count; i++)
            {
                widgetsToScaleAlpha[i].alpha = value;
            }
        }

        //-------------------------------------------------------- Editor helper method

        [ContextMenu("Set current position as Initial Position")]
        private void SetCurrentAsInitialPosition()
        {
            // Editor helper: move the panel into place in the scene, then run this to store its
            // local position.
            InitialPosition = displayPanel.transform.localPosition;
        }

        /// <summary>
        /// Same as above for the spot the panel slides to in ShowPanel.
        /// </summary>
        [ContextMenu("Set current position as Final Position")]
        private void SetCurrentAsFinalPosition()
        {
            FinalPosition = displayPanel.transform.localPosition;
        }

        /// <summary>
        /// Same as above for the spot HidePanel slides the panel to before deactivating it.
        /// </summary>
        [ContextMenu("Set current position as Hidden Position")]
        private void SetCurrentAsHiddenPosition()
        {
            HidePosition = displayPanel.transform.localPosition;
        }
    }
}
