using UnityEngine;
/// <summary>
/// Marker type so the gears can be referenced as an ObjectB.
/// </summary>
public class Obj_chairlift_gears : ObjectB {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
