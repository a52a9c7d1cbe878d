using UnityEngine;
using System;
using UnityEngine.Events;

/// <summary>
/// An animated panel composed of a dimming background and loading text.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
  /// <summary>
  /// Global loading panel group.
  /// </summary>
  [Header("Global")]
  public CanvasGroup GlobalCanvasGroup;

  /// <summary>
  /// Animated loading panel text.
  /// </summary>
  [Header("Text")]
  public CanvasGroup TextCanvasGroup;

  /// <summary>
  /// Global blockade animation duration.
  /// </summary>
  public float GlobalFadeTime = 0.3f;

  /// <summary>
  /// Text animation duration.
  /// </summary>
  public float TextFadeTime = 0.5f;

  /// <summary>
  /// Time to wait before the next text animation.
  /// </summary>
  public float TextShowTime = 0.3f;

  /// <summary>
  /// The panel state.
  /// </summary>
  private bool mIsShown;

  /// <summary>
  /// Next fade in/out cycle.
  /// </summary>
  private Action mNextTextFade;

  /// <summary>
  /// Next text appearance time.
  /// </summary>
  private float mNextShowTime = float.PositiveInfinity;

  /// <summary>
  /// Initialization.
  /// </summary>
  private void Awake()
  {
    // Initialize tweenning
    gameObject.Init();
    TextCanvasGroup.gameObject.Init();
  }

  /// <summary>
  /// Update cycle.
  /// </summary>
  private void Update()
  {
    // Only do the updates if it is shown
    if (mIsShown && Time.time >= mNextShowTime && mNextTextFade != null)
    {
      // Next text fade
      mNextTextFade();
      // Stop updating
      mNextShowTime = float.PositiveInfinity;
    }
  }

  /// <summary>
  /// Shows the global and text panels in a given amount of time.
  /// </summary>
  /// <param name="time">Animation amount of time.</param>
  public void Show(float time)
  {
    // Turn to true the flag
    mIsShown = true;

    // Initialize the panel
    GlobalCanvasGroup.blocksRaycasts = true;
    GlobalCanvasGroup.alpha = 0f;
    TextCanvasGroup.alpha = 0f;

    // Animation
    if (time > 0f)
    {
      GlobalCanvasGroup.AlphaTo(1f, time, FinishedShowing);
    }
    else
    {
      GlobalCanvasGroup.alpha = 1f;
      FinishedShowing();
    }
  }

  /// <summary>
  /// Shows the global and text panels in the default amount of time.
  /// </summary>
  public void Show()
  {
    Show(GlobalFadeTime);
  }

  /// <summary>
  /// Hides the global and text panels in a given amount of time.
  /// </summary>
  /// <param name="time">Animation amount of time.</param>
  public void Hide(float time)
  {
    // Stop any tweening
    StopTweens();

    // Animation
    if (time > 0f)
    {
      GlobalCanvasGroup.AlphaTo(0f, time, FinishedHiding);
    }
    else
    {
      GlobalCanvasGroup.alpha = 0f;
      FinishedHiding();
    }
  }

  /// <summary>
  /// Hides the global and text panels in the default amount of time.
  /// </summary>
  public void Hide()
  {
    Hide(GlobalFadeTime);
  }

  /// <summary>
  /// Called when it finishes appearing on screen.
  /// </summary>
  private void FinishedShowing()
  {
    // Fade in text
    FadeInText();
  }

  /// <summary>
  /// Called when it finishes disappearing on screen.
  /// </summary>
  private void FinishedHiding()
  {
    // Release the panel
    GlobalCanvasGroup.blocksRaycasts = false;

    // Stop any tweening
    StopTweens();

    // Turn to false the flag
    mIsShown = false;
  }

  /// <summary>
  /// Stops any animation.
  /// </summary>
  private void StopTweens()
  {
    // Cancel tweening
    global::iTween.Stop(gameObject);
    global::iTween.Stop(TextCanvasGroup.gameObject);

    // Destroy any animation
    var animators = gameObject.GetComponentsInChildren<CanvasGroupTweener>(true);
    foreach (var animator in animators)
    {
      Destroy(animator);
    }
  }

  /// <summary>
  /// Fades in the text.
  /// </summary>
  private void FadeInText()
  {
    mNextTextFade = FadeOutText;

    TextCanvasGroup.AlphaTo(1f, TextFadeTime, WaitForNextFade);
  }

  /// <summary>
  /// Waits for next fade in/out cycle.
  /// </summary>
  private void WaitForNextFade()
  {
    mNextShowTime = Time.time + Mathf.Max(TextShowTime, 0.1f);
  }

  /// <summary>
  /// Fades out the text.
  /// </summary>
  private void FadeOutText()
  {
    mNextTextFade = FadeInText;

    TextCanvasGroup.AlphaTo(0f, TextFadeTime, WaitForNextFade);
  }
}
