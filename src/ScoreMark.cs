/*
 * Floating score number that rises 20 units per second and fades over one second before destroying
 * itself; Setup sets its value, color and position.
 */
using UnityEngine;

public class ScoreMark : MonoBehaviour {

	public static Color SCR_COLOR_RED=new Color(1,0.4f,0.4f,1);
	public static Color SCR_COLOR_GREEN=new Color(0.4f,1,0.4f,1);
	public static Color SCR_COLOR_BLUE=new Color(0.4f,0.4f,1,1);
	public static Color SCR_COLOR_YELLOW=new Color(1,1,.4f,1);
	public static Color SCR_COLOR_PURPLE=new Color(1,.4f,1,1);
	public static Color SCR_COLOR_TURK=new Color(.4f,1,1,1);
	
	private HudNumber t;
	private Color color;
	private float lifetime;
	
	void Start () 
	{
		t=GetComponent<HudNumber>();
		lifetime=1;
	}
	
	public void Setup(Color c, int value)
	{
		Vector3 posi=transform.position;
		// Negates y and zeroes z, so y 30 becomes -30 in the scene.
		posi.y=-posi.y;
		posi.z=0;
		transform.position=posi;
	
		lifetime=1;
		
		// Fetched here too, since Setup can run before Start.
		t=GetComponent<HudNumber>();
		t.SetNum(value, c);
		color=c;		
	}

	void Update () {
		
		Vector3 posi=transform.position;
		posi.y+=Time.deltaTime*20;
		transform.position=posi;

		color.a=lifetime;
		t.SetNum(color);

		lifetime-=Time.deltaTime;
		if(lifetime<0) Destroy(gameObject);
	}
}
