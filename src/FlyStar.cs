/*
 * Launches the object upward with a random velocity after a delay, moves it under constant gravity
 * while it spins, and once it falls it hides and shows a child particle burst. Five seconds later
 * it relaunches from its start position. The renderer's enabled flag marks the phase: enabled
 * means waiting or flying, disabled means bursting.
 */
using UnityEngine;

public class FlyStar : MonoBehaviour {
	public float delay;
	public float xmod;
	public float ymod;
	public float launch_spd;
	
	float vx;
	float vy;
	float d;
	float grav=-4;
	Vector3 str;

	void Start () {
		str=transform.position;
		reLaunch();
	}
	
	private void reLaunch()
	{
		transform.position=str;
		
		GetComponent<Renderer>().enabled=true;
		GetComponent<TrailRenderer>().time=1;
		transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Clear();
		vx=Random.Range(-xmod,xmod);
		vy=Random.Range(-ymod,ymod)+launch_spd;
		d=delay;
	}
	
	void Update () {
		transform.RotateAround(transform.position, Vector3.forward, -Time.deltaTime*vy*100*vx);
		if(d>0 && GetComponent<Renderer>().enabled) 
		{
			d-=Time.deltaTime;
			if(d<0) GetComponent<AudioSource>().Play();
		}
		else
		{
			if(GetComponent<Renderer>().enabled)
			{
				Vector3 p=transform.position;
				p.x+=vx*Time.deltaTime;
				p.y+=vy*Time.deltaTime;
				
				vy+=grav*Time.deltaTime;
				transform.position=p;
			
				// With vy starting at 3, gravity -4 brings it below -1 after one second.
				if(vy<-1)
				{
					transform.GetChild(0).gameObject.SetActive(true);
					vx=vy=0;
					GetComponent<TrailRenderer>().time=-1;
					GetComponent<Renderer>().enabled=false;
					d=5;
				}
			}
			else
			{
				d-=Time.deltaTime;
				if(d<0)
				{
					reLaunch();
				}
			}
		}
	}
}
