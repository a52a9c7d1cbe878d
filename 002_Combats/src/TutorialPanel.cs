/*
 * Runs a tutorial overlay made of a coach figure, a speech balloon, an optional dimming shadow
 * with an accept button, and a pointing hand. A caller starts the coroutine form of ShowTutorial,
 * which fades and slides the elements in, then shows each localized text in turn, waiting for
 * OnAcceptButton to set mRemovePanel before moving on. After the last text it hides the elements
 * and invokes the finish callback. The hand is driven separately: placed in one spot, dragged in a
 * looping tween, or made to follow a transform, and each mode first stops the named drag tween.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : Singleton<TutorialPanel>
{
  [Header("General")]
    public GameObject hand;
    public CanvasGroup Coach;
    public CanvasGroup BackgroundShadow;
    public GameObject btnAccept;
    public CanvasGroup balloon;
    public Text textTutorial;
    public GameObject pointerBorder, pointerBase;

    [Header("Element Positions")]
    public int coachPosition;
    public int pointerPosition;

    [Header("Tweening")]
    public Vector3 CoachDisplacement;
    public float ShowTime;
    public float ShowDelay;
    public float HideTime;
    /// <summary>
    /// Tween name shared by DragHand, ShowHand and MakeHandFollow, so any of them can stop a
    /// running drag loop before switching the hand's mode.
    /// </summary>
    public static readonly string DRAG_HAND_TWEEN = "DragHand";
    
    /// <summary>
    /// Handshake flag between OnAcceptButton and the tutorial coroutine, which polls it every frame
    /// through WaitUntil.
    /// </summary>
    private bool mRemovePanel;
    private Animator mHandAnimator;
    private FollowObject mHandFollower;
    /// <summary>
    /// Captured once at startup, so each show fades the shadow back up to its authored alpha rather
    /// than to 1.
    /// </summary>
    private float mBackgroundShadowOriginalAlpha;
    /// <summary>
    /// ShowElements restores this y before the slide-in, so every show starts from the authored
    /// height whatever a previous tween left behind.
    /// </summary>
    private Vector3 mOriginalCoachPosition;

    void Awake()
    {
        mOriginalCoachPosition = Coach.transform.localPosition;
        hand.SetActive(false);
        Coach.gameObject.SetActive(false);
        BackgroundShadow.gameObject.SetActive(false);
        mBackgroundShadowOriginalAlpha = BackgroundShadow.alpha;
        btnAccept.SetActive(false);
        balloon.gameObject.SetActive(false);
        // Passing true includes inactive children, which is needed because the hand was just
        // deactivated.
        mHandAnimator = hand.GetComponentInChildren<Animator>(true);
        mHandFollower = hand.GetComponent<FollowObject>();
        hand.Init();
        Coach.gameObject.Init();
        balloon.gameObject.Init();
    }

    public void Test()
    {
        // Shows a single text with the accept button and the normal layout, and places the hand at
        // world position (30, 30).
        Vector3 position = new Vector3(30, 30, 0);
        ShowTutorial(true, false, position, null, "prueba de tutorial 01");
    }
    
    /// <summary>
    /// Must be run through StartCoroutine. Each entry in texts is a localization key. With no texts
    /// the loop is skipped and the panel hides right after appearing.
    /// </summary>
    public IEnumerator ShowTutorial(bool activateBtn, bool isInverted, Action callbackOnFinish = null, params string[] texts)
    {
        mRemovePanel = false;
        ShowElements(activateBtn, isInverted);

        for (int i = 0; i < texts.Length; i++)
        {
            textTutorial.text = Configuration.Instance.Localization.GetText(texts[i]);
            // Cleared before each wait, so one accept press advances exactly one text.
            mRemovePanel = false;
            yield return new WaitUntil(() => mRemovePanel == true);
        }
        // Waits for the hide step to finish, so the callback only runs once the panel is gone.
        yield return StartCoroutine(RemovePanel());

        if (callbackOnFinish != null)
        {
            callbackOnFinish();
        }
    }

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield, and ShowElements turns the hand off
    /// at that point. ShowHand therefore has to come after it, or the hand would be hidden again.
    /// </summary>
    public void ShowTutorial(bool activateBtn, bool isInverted, Vector3 handPosition, Action callbackOnFinish = null, params string[] texts)
    {
        StartCoroutine(ShowTutorial(activateBtn, isInverted, callbackOnFinish, texts));

        ShowHand(handPosition);
    }

    public void ShowHand (Vector3 position)
    {
        iTween.StopByName(hand, DRAG_HAND_TWEEN);
        // The animator is on and the follower is off, so the hand plays its own animation at a
        // fixed spot.
        mHandAnimator.enabled = true;
        mHandFollower.enabled = false;
        hand.gameObject.GetComponent<RectTransform>().position = position;
        hand.SetActive(true);
    }

    public void DragHand (Vector3 from, Vector3 to)
    {
        iTween.StopByName(hand, DRAG_HAND_TWEEN);
        // Both are switched off so that only the tween moves the hand.
        mHandAnimator.enabled = false;
        mHandFollower.enabled = false;

        hand.transform.position = from;
        hand.SetActive(true);

        // Speed-based and looping: each cycle restarts at from and eases to to, until the hand
        // tween is stopped by name.
        iTween.MoveTo(hand, iTween.Hash("position", to, "name", DRAG_HAND_TWEEN, "speed", 2.5f, "easetype", EaseType.easeInOutExpo.ToString(), "looptype", LoopType.loop.ToString()));
    }

    public void MakeHandFollow (Transform transformToFollow)
    {
        iTween.StopByName(hand, DRAG_HAND_TWEEN);
        mHandAnimator.enabled = true;
        mHandFollower.enabled = true;
        mHandFollower.Follow(transformToFollow);
        hand.SetActive(true);
    }

    public void HideHand ()
    {
        hand.SetActive(false);
    }

    /// <summary>
    /// Releases the current WaitUntil in the tutorial coroutine, moving it to the next text or to
    /// the hide step.
    /// </summary>
    public void OnAcceptButton ()
    {
        mRemovePanel = true;
    }

    private void ShowElements (bool activateBtn, bool isInverted)
    {
        // The accept button and the shadow always appear or disappear together.
        if (activateBtn)
        {
            btnAccept.SetActive(true);
            BackgroundShadow.gameObject.SetActive(true);
        }
        else
        {
            BackgroundShadow.gameObject.SetActive(false);
            btnAccept.SetActive(false);
        }

        if (isInverted)
        {
            InvertTutorial();
        }
        else
        {
            NormalTutorial();
        }

        hand.SetActive(false);
        Coach.gameObject.SetActive(true);
        // Reset to zero before fading, so repeated shows always fade in from invisible.
        Coach.alpha = 0f;
        Coach.AlphaTo(1f, ShowTime, delay: 0f);
        Vector3 panelPosition = Coach.transform.localPosition;
        panelPosition.y = mOriginalCoachPosition.y;
        Coach.transform.localPosition = panelPosition;
        // MoveFrom jumps to the displaced position and eases back to the current one. For example,
        // with CoachDisplacement (0, -200, 0) and the coach at y 50, the coach starts at -150 and
        // rises to 50.
        iTween.MoveFrom(Coach.gameObject, iTween.Hash("position", Coach.transform.localPosition + CoachDisplacement, "time", ShowTime, "islocal", true, "easetype", EaseType.easeOutExpo.ToString()));
        // The shadow is only faded in when activateBtn has enabled it.
        if (BackgroundShadow.gameObject.activeSelf)
        {
            BackgroundShadow.alpha = 0f;
            BackgroundShadow.AlphaTo(mBackgroundShadowOriginalAlpha, ShowTime, delay: 0f);
        }

        balloon.gameObject.SetActive(true);
        // The balloon starts 10% larger than its current scale and shrinks back to it while fading
        // in.
        balloon.gameObject.ScaleFrom(balloon.transform.localScale * 1.1f, ShowTime, delay : 0f);
        balloon.alpha = 0f;
        balloon.AlphaTo(1f, ShowTime, delay: 0f);
    }

    /// <summary>
    /// Mirrors the layout by placing the coach and both pointer parts at the negated configured x
    /// and setting their y rotation to -180. Their y and z positions and their x and z rotations
    /// are kept. For example, coachPosition 300 puts the coach at x -300.
    /// </summary>
    private void InvertTutorial()
    {
        Vector3 position = Coach.gameObject.GetComponent<RectTransform>().localPosition;
        Vector3 newPosition = new Vector3(-coachPosition, position.y, position.z);
        Coach.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        Quaternion localRotation = Coach.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, -180, localRotation.eulerAngles.z);
        Coach.gameObject.GetComponent<RectTransform>().localRotation = localRotation;

        position = pointerBorder.gameObject.GetComponent<RectTransform>().localPosition;
        newPosition = new Vector3(-pointerPosition, position.y, position.z);
        pointerBorder.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        localRotation = pointerBorder.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, -180, localRotation.eulerAngles.z);
        pointerBorder.gameObject.GetComponent<RectTransform>().localRotation = localRotation;

        position = pointerBase.gameObject.GetComponent<RectTransform>().localPosition;
        newPosition = new Vector3(-pointerPosition, position.y, position.z);
        pointerBase.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        localRotation = pointerBase.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, -180, localRotation.eulerAngles.z);
        pointerBase.gameObject.GetComponent<RectTransform>().localRotation = localRotation;
    }

    /// <summary>
    /// Sets the positive x and zero y rotation. Both this and InvertTutorial write absolute values,
    /// so alternating between them across shows never builds up an offset.
    /// </summary>
    private void NormalTutorial()
    {
        Vector3 position = Coach.gameObject.GetComponent<RectTransform>().localPosition;
        Vector3 newPosition = new Vector3(coachPosition, position.y, position.z);
        Coach.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        Quaternion localRotation = Coach.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, 0, localRotation.eulerAngles.z);
        Coach.gameObject.GetComponent<RectTransform>().localRotation = localRotation;

        position = pointerBorder.gameObject.GetComponent<RectTransform>().localPosition;
        newPosition = new Vector3(pointerPosition, position.y, position.z);
        pointerBorder.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        localRotation = pointerBorder.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, 0, localRotation.eulerAngles.z);
        pointerBorder.gameObject.GetComponent<RectTransform>().localRotation = localRotation;

        position = pointerBase.gameObject.GetComponent<RectTransform>().localPosition;
        newPosition = new Vector3(pointerPosition, position.y, position.z);
        pointerBase.gameObject.GetComponent<RectTransform>().localPosition = newPosition;
        localRotation = pointerBase.gameObject.GetComponent<RectTransform>().localRotation;
        localRotation = Quaternion.Euler(localRotation.eulerAngles.x, 0, localRotation.eulerAngles.z);
        pointerBase.gameObject.GetComponent<RectTransform>().localRotation = localRotation;
    }

    /// <summary>
    /// Deactivates every element at once with no fade. The single yield makes this a one-frame
    /// coroutine.
    /// </summary>
    IEnumerator HideElements ()
    {
        Coach.gameObject.SetActive(false);
        BackgroundShadow.gameObject.SetActive(false);
        btnAccept.SetActive(false);
        balloon.gameObject.SetActive(false);
        yield return null;
    }

    IEnumerator RemovePanel ()
    {
        // The panel is hidden before mRemovePanel is set, so the flag stays true once the panel is
        // gone.
        yield return StartCoroutine(HideElements());
        mRemovePanel = true;
    }
    
}
