/*
 * Loads the scene named in the inspector field when LoadScene is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Combats {
	public class SceneLoader : MonoBehaviour {
		public string sceneName;

		public void LoadScene () {
			SceneManager.LoadScene(sceneName);
		}
	}
}
