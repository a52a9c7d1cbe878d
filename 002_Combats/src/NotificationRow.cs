using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single line that is displayed to the user.
/// </summary>
public class NotificationRow : MonoBehaviour

{
  /// <summary>
  /// Called when the line has to be destroyed.
  /// </summary>
  public NotificationEvent OnRemoval;

  /// <summary>
  /// Text component to be filled with information.
  /// </summary>
  public Text Content;

  /// <summary>
  /// Black shade behind the text. Used for effect.
  /// </summary>
  public RectTransform Shade;

  /// <summary>
  /// Time to be displayed on the screen.
  /// </summary>
  public float DisplayTime;

  /// <summary>
  /// Time the object will be displayed for.
  /// </summary>
  private float mDisplayTime;

  /// <summary>
  /// Initial font size.
  /// </summary>
  private int mOriginalFontSize;

  /// <summary>
  /// Initial font color.
  /// </summary>
  private Color mOriginalFontColor;

  /// <summary>
  /// Initial transparent font color.
  /// </summary>
  private Color mOriginalFontColorTransparent;

  /// <summary>
  /// Last assigned font size.
  /// </summary>
  private int mLastFontSize;

  /// <summary>
  /// Layout element controlling the size of the line.
  /// </summary>
  private LayoutElement mTextLayoutElement;

  /// <summary>
  /// Time to fade in the shade and the text.
  /// </summary>
  [Header("Tweenings")]
  public float appearingTime = 0.3f;

  /// <summary>
  /// Time to fade out the shade and the text and hide them after the line is displayed.
  /// </summary>
  public float fadingOutTime = 0.4f;

  /// <summary>
  /// Time to shrink the line.
  /// </summary>
  public float shrinkingTime = 0.3f;
  
  /// <summary>
  /// Called when the object is awakened.
  /// </summary>
  private void Awake()
  {
    // Store the original font size
    mOriginalFontSize = Content.fontSize;
    mLastFontSize = mOriginalFontSize;
    
    // Store the original font color
    mOriginalFontColor = Content.color;
    mOriginalFontColorTransparent = mOriginalFontColor;
    mOriginalFontColorTransparent.a = 0f;
    
    // Store the layout element for future operations
    mTextLayoutElement = Content.GetComponent<LayoutElement>();
    
    // Initialize animations
    Shade.gameObject.Init();
    gameObject.Init();
  }
  
  /// <summary>
  /// Initialize the object with content.
  /// </summary>
  /// <param name="content">Text to be displayed in the line.</param>
  public void Init(string contentText, float displayTime)
  {
    mDisplayTime = displayTime;

    // Put the text in the content space
    Content.text = contentText;

    // Initial state
    Content.fontSize = mOriginalFontSize;
    mLastFontSize = Content.fontSize;
    Content.color = mOriginalFontColorTransparent;
    
    // Appearing
    Vector3 scaleTo = Shade.transform.localScale;
    scaleTo.x = 0f;
    Shade.gameObject.ScaleFrom(scaleTo, appearingTime, 0f, EaseType.easeOutBack);
    // alpha from zero to original alpha to fade in the text
    global::iTween.ValueTo(gameObject, global::iTween.Hash("from", 0f,
                                                           "to", mOriginalFontColor.a,
                                                           "time", appearingTime, 
                                                           "onupdate", "UpdateTextAlpha",
                                                           "oncomplete", "AfterShowFade")); 
  }

  /// <summary>
  /// Initialize the object with content.
  /// </summary>
  /// <param name="content">Text to be displayed in the line.</param>
  public void Init(string contentText)
  {
    Init(contentText, DisplayTime);
  }
  
  /// <summary>
  /// Update the alpha of the text.
  /// </summary>
  /// <param name="value">Value from 0 to 1.</param>
  private void UpdateTextAlpha(float value)
  {
    var col = Content.color;
    col.a = value;
    Content.color = col;
  }

  /// <summary>
  /// Updates the font size from the decimal value received.
  /// </summary>
  /// <param name="fontSize">Font size.</param>
  private void UpdateFontSize(float value)
  {
    // Weird thing, but font size have to be an int value
    // Parse the input decimal value into an int...
    var floor = Mathf.FloorToInt(value);
    // ... and check if it has changed from the last computed value
    if (floor != mLastFontSize)
    {
      // If true, update with the new value
      Content.fontSize = floor;
      mLastFontSize = floor;
    }
  }

  /// <summary>
  /// Update the line layout element height.
  /// </summary>
  /// <param name="value">Height to be assigned.</param>
  private void UpdateLayoutElementHeight(float value)
  {
    mTextLayoutElement.preferredHeight = value;
  }

  /// <summary>
  /// Called after the text appeared on the screen.
  /// </summary>
  private void AfterShowFade()
  {
    // Hide the text once it has been displayed
    global::iTween.ValueTo(gameObject, global::iTween.Hash("from", Content.color.a,
                                                           "to", 0f,
                                                           "time", fadingOutTime,
                                                           "delay", mDisplayTime,                                                           
                                                           "onupdate", "UpdateTextAlpha",
                                                           "oncomplete", "AfterHideFade"));
  }
  
  /// <summary>
  /// Called after the text and the shade have been hidden.
  /// </summary>
  private void AfterHideFade()
  {
    // Shrink
    mTextLayoutElement.preferredHeight = Content.preferredHeight;
    mTextLayoutElement.enabled = true;
    global::iTween.ValueTo( gameObject, global::iTween.Hash("from", mTextLayoutElement.preferredHeight,
                                                            "to", 0f,
                                                            "time", shrinkingTime, 
                                                            "onupdate", "UpdateLayoutElementHeight",
                                                            "oncomplete", "Remove"));
  }

  /// <summary>
  /// Remove the line.
  /// </summary>
  private void Remove()
  {
    // Notify that the line disapeared
    if (OnRemoval != null)
      OnRemoval(this);

    // Sets the element as noninfluent on the layout
    mTextLayoutElement.enabled = false;

    // Recycle for future uses
    this.Recycle();
  }
}
