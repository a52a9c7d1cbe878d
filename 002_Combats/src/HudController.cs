/*
 * The village HUD: a stack of menus, of which only the top one is shown. Opening a menu hides the
 * one below it; Back, or a menu's OnMenuDone, closes it and shows the one below again. The HUD
 * shows the top menu's title and the resource bars it asks for, and a back button while there is
 * a menu to go back to. The menus are the scene's: the first of the list opens at start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudController : Singleton<HudController>
{
	[Header("Menus")]
	public List<HudMenu> menus = new List<HudMenu>();

	[Header("References")]
	public BlockingPanel Blocker;
	public ResourceBarsController resourceBarsPanel;
	public UserPanelController userPanel;
	public Text title;
	public Button backButton;

	[Header("Prefabs")]
	public GameObject indicatorParticles;

	/// <summary>
	/// A menu became the top of the stack (opened, or uncovered).
	/// </summary>
	public event HudEvent OnMenuShown;

	/// <summary>
	/// A menu was covered by another one opened above it.
	/// </summary>
	public event HudEvent OnMenuHidden;

	/// <summary>
	/// A menu left the stack.
	/// </summary>
	public event HudEvent OnMenuClosed;

	private List<HudMenu> mStack = new List<HudMenu>();

	#region Properties
	public HudMenu CurrentMenu
	{
		get { return mStack.Count > 0 ? mStack[mStack.Count - 1] : null; }
	}

	/// <summary>
	/// The menu below the current one, to which Back returns.
	/// </summary>
	public HudMenu PreviousMenu
	{
		get { return mStack.Count > 1 ? mStack[mStack.Count - 2] : null; }
	}
	#endregion

	#region Unity
	private void Awake()
	{
		for (int i = 0; i < menus.Count; i++)
		{
			menus[i].OnMenuDone += OnMenuDone;
			menus[i].gameObject.SetActive(false);
		}
		backButton.onClick.AddListener(Back);
	}

	private void Start()
	{
		if (menus.Count > 0)
		{
			OpenMenu(menus[0].GetMenuType());
		}
	}
	#endregion

	#region Menus
	/// <summary>
	/// The scene's menu of that type, open or not; null when the scene has none.
	/// </summary>
	public HudMenu GetMenu(MenuType type)
	{
		return menus.Find(x => x.GetMenuType() == type);
	}

	/// <summary>
	/// Shows the menu of that type above the current one. A menu already in the stack is
	/// returned to: the menus above it close.
	/// </summary>
	public HudMenu OpenMenu(MenuType type)
	{
		HudMenu menu = GetMenu(type);
		if (menu == null || menu == CurrentMenu)
		{
			return menu;
		}

		if (mStack.Contains(menu))
		{
			while (CurrentMenu != menu)
			{
				CloseMenu(CurrentMenu);
			}
		}
		else
		{
			if (CurrentMenu != null)
			{
				HideMenu(CurrentMenu);
			}
			mStack.Add(menu);
		}
		ShowMenu(menu);
		return menu;
	}

	/// <summary>
	/// Closes the current menu and shows the one below it. The first menu never closes this way.
	/// </summary>
	public void Back()
	{
		if (mStack.Count > 1)
		{
			RemoveMenu(CurrentMenu.GetMenuType(), false);
		}
	}

	/// <summary>
	/// Closes the menu of that type. With closeAll the menus opened above it close too; without,
	/// they stay. The top of the stack is then shown, if it changed.
	/// </summary>
	public void RemoveMenu(MenuType type, bool closeAll)
	{
		HudMenu menu = mStack.Find(x => x.GetMenuType() == type);
		if (menu == null)
		{
			return;
		}

		HudMenu top = CurrentMenu;
		if (closeAll)
		{
			int index = mStack.IndexOf(menu);
			while (mStack.Count > index)
			{
				CloseMenu(CurrentMenu);
			}
		}
		else
		{
			CloseMenu(menu);
		}

		if (CurrentMenu != null && CurrentMenu != top)
		{
			ShowMenu(CurrentMenu);
		}
	}

	private void OnMenuDone(HudMenu menu, bool closeAll)
	{
		RemoveMenu(menu.GetMenuType(), closeAll);
	}

	private void ShowMenu(HudMenu menu)
	{
		menu.gameObject.SetActive(true);
		SetTitle(menu.GetTitle());
		SetBackButtonActive(mStack.Count > 1);
		resourceBarsPanel.ShowBars(menu.GetBarsRequired());

		menu.OnFocusGained();

		// A menu may close itself as it gains the focus: then it was not shown.
		if (menu == CurrentMenu && OnMenuShown != null)
		{
			OnMenuShown(menu);
		}
	}

	private void HideMenu(HudMenu menu)
	{
		menu.OnFocusLost();
		menu.gameObject.SetActive(false);

		if (OnMenuHidden != null)
		{
			OnMenuHidden(menu);
		}
	}

	private void CloseMenu(HudMenu menu)
	{
		mStack.Remove(menu);
		menu.OnFocusLost();
		menu.OnRemoval();
		menu.gameObject.SetActive(false);

		if (OnMenuClosed != null)
		{
			OnMenuClosed(menu);
		}
	}
	#endregion

	#region Title and back button
	public void SetTitle(string text)
	{
		title.text = text;
	}

	public void SetBackButtonActive(bool active)
	{
		backButton.gameObject.SetActive(active);
	}
	#endregion
}
