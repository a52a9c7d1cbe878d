/*
 * A screen of the village HUD. HudController keeps the menus in a stack: the top one is shown and
 * has the focus, and the HUD takes its title and resource bars from it. A menu that is done asks
 * the controller to close it through OnMenuDone.
 */
using UnityEngine;

public abstract class HudMenu : MonoBehaviour
{
	/// <summary>
	/// Raised by the menu when it is done: (menu, closeAll). HudController listens to it.
	/// </summary>
	public MenuEvent OnMenuDone;

	/// <summary>
	/// True while the menu is the top of the HUD's stack.
	/// </summary>
	protected bool mOnFocus;

	public abstract ResourceBar[] GetBarsRequired();

	public abstract MenuType GetMenuType();

	/// <summary>
	/// Text for the HUD's title bar; null or empty for none.
	/// </summary>
	public abstract string GetTitle();

	/// <summary>
	/// Called when the menu leaves the HUD's stack.
	/// </summary>
	public abstract void OnRemoval();

	/// <summary>
	/// Called each time the menu becomes the top of the stack: when it opens, and when the menus
	/// above it close.
	/// </summary>
	public virtual void OnFocusGained()
	{
		mOnFocus = true;
	}

	/// <summary>
	/// Called when another menu opens above this one, or when this one closes.
	/// </summary>
	public void OnFocusLost()
	{
		mOnFocus = false;
	}
}
