/*
 * Plain data holders that describe a modal dialog: its id and building type, whether the close
 * button and icons show, the title, body and info texts, and up to three sliders and three
 * buttons. Most texts come as a pair of a literal field and an id field.
 */
using System;
using static Dialogs;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class EventButtonDetails
{
    public string buttonTextTitle;
    public string buttonTextId;
    public Sprite buttonBackground;
    public UnityAction action;
    public UnityEvent buttonEvent;
}

public class SliderDetails
{
    public bool showIcon;
    public string sliderText;
    public string sliderContentText;
    public string sliderContentTextId;
    public string sliderTextId;
}
    
[Serializable]
public class ModalPanelDetails
{
	public DialogId dialogId;

	public BuildingType buildingType;

    public bool showCloseButton;

    public bool showTrainingIcon;
    public bool showStadiumIcon;

    public string titleText;
    public string titleTextId;

    public string panelText;
    public string panelTextId;

    public Sprite infoSprite;
    public string infoTextId;
    public string infoText;

    public SliderDetails slider1Details, slider2Details, slider3Details;

    public EventButtonDetails button1Details, button2Details, button3Details;
}

/// <summary>
/// An event whose listeners receive the DialogId.
/// </summary>
public class DialogEvent : UnityEvent<DialogId> { }
