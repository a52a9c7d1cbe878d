/*
 * Callback type that takes a GameManager state.
 */
namespace Combats
{
	public delegate void StateChanged(GameManager.State state);
}
