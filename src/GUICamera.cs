/*
 * Publishes the most recently awakened component as a static instance, so a later copy replaces
 * the earlier reference.
 */
using UnityEngine;

public class GUICamera : MonoBehaviour {

	public static GUICamera instance;
	
	void Awake () {
		instance = this;
	}	
}
