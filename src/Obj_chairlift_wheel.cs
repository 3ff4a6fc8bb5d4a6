/*
 * A wheel sprite that copies the gear animation frame of the chairlift with the same id.
 */
using UnityEngine;

public class Obj_chairlift_wheel : ObjectB
{
	float w;
	float h;
	int id;
	Obj_chairlift cl;
	int tryok;
	tk2dSpriteAnimationClip clip_chairlift_wheel;
	Level lvl;
	
	
	public override void Create (float x, float y, string left, int id, int num2, float num3) {
		Setup();
		lvl = Level.instance;
		this.id = id;
		tryok = 2;
		clip_chairlift_wheel=spra.GetClipByName("chairlift_wheel");
		Bounds b = spr.GetUntrimmedBounds();
		w = b.size.x/2;
		h = b.size.y/2;
		pos.x = x;
		pos.y = y;
		pos.z = 70.1f;
		if(!left.Equals("left")) HFlipTR();
	}
	
	void FixedUpdate () {
		if(cl==null){
			// The lookup runs at most twice, then the wheel stays unlinked.
			if(tryok>0){
			    int ss = lvl.objects.Count;
			    for(int i=0; i<ss;i++){
				    ObjectB o = lvl.objects[i]; 
				    Obj_chairlift ch = o as Obj_chairlift;
				    if(ch!=null && ch.id==id){
					    cl = ch;
				    }
			    }
			    if(cl==null)Debug.Log("BUNNY2 no usable charlift for this wheel");
			    tryok-=1;
			}
		}else{
			int f = (int)cl.frmpos;
				f=(f+4) % 4;
				if(f<0)f = 0;
				if(scale.x > 0){
				    spra.SetFrame(f);
				}else{
					// A mirrored wheel plays the frames in reverse: f=1 shows 3, f=0 shows 0.
					spra.SetFrame((8-f)%4);
				}
		}
	}
}
