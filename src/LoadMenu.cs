/*
 * Loads the first scene in the build list through LoadTheMenu.
 */
using UnityEngine;

public class LoadMenu : MonoBehaviour {

	private void LoadTheMenu () {
		Application.LoadLevel(0);
	}
}
