/*
 * Sets the static instance on Awake and, while NOSTEAM is true (its default), disables the sibling
 * SteamManager.
 */
using UnityEngine;

public class BunnySteamManager : MonoBehaviour {
	public static BunnySteamManager instance;
	public static bool NOSTEAM = true;
	
	void Awake() {
		instance = this;

		if (NOSTEAM) {
			GetComponent<SteamManager>().enabled = false;
		}
	}
}
