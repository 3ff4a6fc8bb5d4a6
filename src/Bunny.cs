/*
 * Runs one bunny as a state machine stepped in fixed ticks. SetStatePick turns a toolbar choice
 * into a spent tool charge and a new state. SetState sets up that state's clip, speed and timers.
 * FixedUpdate calls the matching Bunny* handler, applies gravity and velocity, snaps the bunny
 * onto ground under its feet and counts onground down. Update does the visuals: mirroring, depth,
 * brick counter, lightning clouds and the stopper and parachute marks. The handlers share
 * statetimer, the velocity v, the facing flag left and the capsule that carves terrain; pos.y
 * grows downward.
 */
using UnityEngine;

public class Bunny:ObjectB
{
	/// <summary>
	/// State ids. SetStatePick passes them to the level's tool counters, and Update shows the
	/// parachute mark only for ids below BUNNY_PARACHUTE.
	/// </summary>
	public const int BUNNY_WALK=0,BUNNY_STOP=1,BUNNY_DRILL=2,BUNNY_PICK=3,BUNNY_ROCKET=4,BUNNY_BOMB=5,BUNNY_BUILD=6,BUNNY_BRIDGE=7,BUNNY_SPADE=8,BUNNY_JUMP=9,BUNNY_USE=10;
	public const int BUNNY_PARACHUTE=18,BUNNY_FALL=19,BUNNY_GOIN=20,BUNNY_START=21,BUNNY_IN_HOUSE=22,BUNNY_IN_HAT=23,BUNNY_GO_HOUSE=24,BUNNY_DEAD=25,BUNNY_FALLDEAD=26,BUNNY_BURN=27,BUNNY_SMOKEDIE=28;
	/// <summary>
	/// FixedUpdate resets onground to this value on ground contact and then lowers it by sync each
	/// tick. So onground&gt;0 means ground was touched within about 15 steps, and onground&gt;7.5
	/// means firmly landed.
	/// </summary>
	public const float ONGROUNDMAX=15;
	/// <summary>
	/// Pixel offsets for probes. STOP_* bound StopperTest, FLIP_X_DIST is how far ahead walls are
	/// sampled, and TURN_X_DIST also serves as the ground-snap column height and as an animation
	/// frame. EXPLODE_BRICK_SIZE is the size passed to ExplodeBricks.
	/// </summary>
	const int STOP_Y_DIST=20,STOP_X_DIST=35,FLIP_X_DIST=19,TURN_X_DIST=15,FLIP_X_DIST_CLOSE=19,EXPLODE_BRICK_SIZE=28;
	public const float SPEED_BUNNY_WALK=0.5f,SPEED_BUNNY_BUILD=1f,SPEED_BUNNY_BRIDGE=1.1f,SPEED_GRAVITY=0.1f,SPEED_ROCKET=0.25f;
	public const int TIMER_TURN=2;
	/// <summary>
	/// Serves as the rocket duration in ticks and also as the fall distance after which a held
	/// parachute opens.
	/// </summary>
	public const float TIMER_ROCKET=100f;
	/// <summary>
	/// Static, so it is shared by all bunnies: each Start takes it as the initial facing and then
	/// toggles it, so successive bunnies face opposite ways.
	/// </summary>
	static bool start_flipper=false;
	public ObjectB puff;
	public HudNumber num_brickcnt;
	public GameObject mark_stop_arrow;
	public GameObject mark_parachute;
	public GameObject prefab_brick_orange;
	public GameObject prefab_brick_green;
	public GameObject prefab_bomb;
	public tk2dSprite lightning;
	public tk2dSprite lightning_cloud1;
	public tk2dSprite lightning_cloud2;
	public tk2dSprite lightning_cloud3;
	public GameObject ash;
	public GameObject[] dust_spade;
	public GameObject dust_pick;
	public GameObject dust_drill;
	/// <summary>
	/// Tint of the brick counter: orange while building, green while bridging.
	/// </summary>
	static Color Color_Orange_Brick=new Color(217.0f/255,133.0f/255,105.0f/255,1);
	static Color Color_Green_Brick=new Color(153.0f/255,255.0f/255,115.0f/255,1);
	// список анимаций
	private tk2dSpriteAnimationClip clip_bunny_anim_walk_left;
	private tk2dSpriteAnimationClip clip_bunny_anim_walk;
	private tk2dSpriteAnimationClip clip_bunny_anim_stopper;
	private tk2dSpriteAnimationClip clip_bunny_anim_driller;
	private tk2dSpriteAnimationClip clip_bunny_anim_digger;
	private tk2dSpriteAnimationClip clip_bunny_anim_rocketeer;
	private tk2dSpriteAnimationClip clip_bunny_anim_demolition;
	private tk2dSpriteAnimationClip clip_bunny_anim_builder;
	private tk2dSpriteAnimationClip clip_bunny_anim_bridgebuilder;
	private tk2dSpriteAnimationClip clip_bunny_anim_miner;
	private tk2dSpriteAnimationClip clip_bunny_anim_edgejump_left;
	private tk2dSpriteAnimationClip clip_bunny_anim_edgejump_right;
	private tk2dSpriteAnimationClip clip_bunny_anim_turn_left;
	private tk2dSpriteAnimationClip clip_bunny_anim_turn;
	private tk2dSpriteAnimationClip clip_bunny_anim_jumplanding_left;
	private tk2dSpriteAnimationClip clip_bunny_anim_jumplanding_right;
	private tk2dSpriteAnimationClip clip_bunny_anim_parachutist;
	private tk2dSpriteAnimationClip clip_bunny_anim_goin;
	//
	public AudioClip snd_bunny_appear;
	public AudioClip snd_puff;
	public AudioClip snd_stop;
	public AudioClip snd_jump;
	public AudioClip snd_rocketlaunch;
	public AudioClip snd_parachute;
	public AudioClip snd_boing;
	public AudioClip snd_drill;
	public AudioClip snd_dig,snd_dig2,snd_dig3;
	public AudioClip snd_spade;
	public AudioClip snd_jipi01,snd_jipi02;
	public AudioClip snd_bricklow;
	public AudioClip snd_brickhigh;
	public AudioClip snd_thunder;
	//
	tk2dSprite icon_parachute;
	tk2dSprite icon_stopper;
	//
	bool denysnd;
	//
	Level lvl;
	/// <summary>
	/// turning is true while the turn clip plays in WALK; BunnyWalk flips left when that clip ends.
	/// </summary>
	[HideInInspector]
	public bool turning;
	/// <summary>
	/// jump_needturn is set when an edge jump runs into a stopper, and BunnyWalk performs the turn
	/// once the bunny has landed firmly.
	/// </summary>
	[HideInInspector]
	public bool jump_needturn;
	public bool haveParachute;
	[HideInInspector]
	public bool left;
	public float onground;
	/// <summary>
	/// Bricks left in the current run. It is set to 7 on entering BUILD or BRIDGE, raised by 7 when
	/// the same tool is chosen again, and lowered by one per animation cycle.
	/// </summary>
	int brickcnt;
	/// <summary>
	/// Y of the last placed brick. Building ends once the bunny has risen more than 18 (builder) or
	/// 20 (bridge) above it.
	/// </summary>
	float lastbricky;
	/// <summary>
	/// Per-state counter whose meaning changes with the state. It is a tick count in rocket, pick,
	/// wall, burn, smoke and house. In fall and parachute it is a phase: below 1 is airborne, 2 is
	/// landed. In bomb, build and bridge it is a once-per-cycle flag.
	/// </summary>
	float statetimer;
	/// <summary>
	/// Step factor copied from Level.instance.sync once in Start. Every per-tick change to
	/// position, speed or timer is multiplied by it.
	/// </summary>
	float sync;
	/// <summary>
	/// Velocity added to pos, times sync, at the end of each FixedUpdate; positive y points down.
	/// </summary>
	public Vector2 v;
	/// <summary>
	/// Z rotation in degrees that Update applies. Only BunnyFallDead changes it.
	/// </summary>
	float rot;
	/// <summary>
	/// Terrain-cutting shape created on entering SPADE or PICK, or on DRILL's first tick, and
	/// lengthened as the bunny moves. Bricks around its end point stp are exploded.
	/// </summary>
	Coll_capsule capsule;
	/// <summary>
	/// fallstarty is the y where the current fall began; pos.y minus it gives the fall distance.
	/// drillstopy is the last y at which a digging bunny still had ground.
	/// </summary>
	float fallstarty,drillstopy;
	public int state;
	/// <summary>
	/// Ticks left before the bunny is dropped from the start object. While it is positive,
	/// FixedUpdate does nothing else and Update parks the object at 10000.
	/// </summary>
	public float starttimer=10000.0f;
	[HideInInspector]
	public bool nocontrol;
	/// <summary>
	/// Limits the dust particle effect to one play per pick or spade animation cycle.
	/// </summary>
	bool dust_played;
	//	
	public void SetStatePick(int newstate,bool needpuff)
	{
		// Returns at once when the level has no charge left for this tool. Choosing the running
		// state again only matters for BUILD and BRIDGE: it spends a charge and adds seven bricks.
		// A stopper can only switch to walking, burning or parachute. The parachute is a one-time
		// flag, not a state here; BunnyFall opens it later. Every other tool spends a charge and
		// goes through SetState.
		if(lvl.GetToolNumFromState(newstate)<=0)return;//выход если уже номер=0
		if(newstate==state)//нажан на активную кнопку специально только для обнуления бруска!!!
		{
			if(state==BUNNY_BUILD || state==BUNNY_BRIDGE)
			{
				lvl.DecToolNumFromState(newstate);
				brickcnt+=7;
			}
			return;
		}
		if(state==BUNNY_STOP && newstate!=BUNNY_WALK && newstate!=BUNNY_BURN && newstate!=BUNNY_PARACHUTE)return;
		if(newstate==BUNNY_PARACHUTE && haveParachute)return;
		lvl.DecToolNumFromState(newstate);
		if(newstate==BUNNY_PARACHUTE)
		{
			haveParachute=true;
			puff.GetComponent<Renderer>().enabled=true;
			puff.spra.Play();
			playSnd(snd_puff);
		}
		else
		{
			SetState(newstate,needpuff);
		}
	}
	/// <summary>
	/// state is only overwritten on the last line, so the exit checks for STOP and USE below still
	/// see the previous state. On leaving STOP or USE, the new facing comes from the clip frame or
	/// statetimer (below 60 means right). Update uses the same rule to point the stop arrow. Each
	/// case resets the fields its handler depends on.
	/// </summary>
	public void SetState(int newstate,bool needpuff=false)
	{
		mark_stop_arrow.GetComponent<Renderer>().enabled=false;
		
		denysnd=false;
		if(needpuff){puff.GetComponent<Renderer>().enabled=true;puff.spra.Play();playSnd(snd_puff);}else puff.GetComponent<Renderer>().enabled=false;
		if(state==BUNNY_STOP)//выход из режима stopper
		{
			if(getAnimPos()<60)left=false;else left=true;
			lvl.stoppers.Remove(this);
		}
		if(state==BUNNY_USE)//выход из режим стена
		{
			if(statetimer<60)left=false;else left=true;
		}
		switch(newstate)
		{
		case BUNNY_WALK:
			if(left)PlaySpriteAnim(clip_bunny_anim_walk_left,20);
			else PlaySpriteAnim(clip_bunny_anim_walk,20);
			turning=false;
			break;
		case BUNNY_STOP:
			PlaySpriteAnim(clip_bunny_anim_stopper,20);
			lvl.stoppers.Add(this);
			playSnd(snd_stop);
			mark_stop_arrow.GetComponent<Renderer>().enabled=true;
			v.x=0;
			break;
		case BUNNY_DRILL:
			statetimer=0;
			drillstopy=pos.y;
			PlaySpriteAnim(clip_bunny_anim_driller,20);
			v.x=0;
			break;
		case BUNNY_SPADE:
			PlaySpriteAnim(clip_bunny_anim_digger,15);
			v.x=0;
			drillstopy=pos.y;
			statetimer=0;
			capsule=CollisionB.instance.getCapsule(pos.x,pos.y,Coll_capsule.SLOPE,left);
			break;
		case BUNNY_ROCKET:
			PlaySpriteAnim(clip_bunny_anim_rocketeer,20);
			playSnd(snd_rocketlaunch);
			statetimer=0;v.x=0;v.y=0;
			break;
		case BUNNY_BOMB:
			PlaySpriteAnim(clip_bunny_anim_demolition,12);
			// statetimer=1 means the bomb has not yet been thrown in this clip.
			statetimer=1;v.x=0;
			break;
		case BUNNY_BUILD:
			PlaySpriteAnim(clip_bunny_anim_builder,12);
			v.x=0;
			statetimer=1;
			brickcnt=7;
			lastbricky=pos.y;
			break;
		case BUNNY_BRIDGE:
			PlaySpriteAnim(clip_bunny_anim_bridgebuilder,12);
			v.x=0;
			statetimer=1;
			brickcnt=7;
			lastbricky=pos.y;
			break;
		case BUNNY_PICK:
			PlaySpriteAnim(clip_bunny_anim_miner,20);
			v.x=0;
			statetimer=0;
			capsule=CollisionB.instance.getCapsule(pos.x,pos.y,Coll_capsule.SIDE,left);
			break;
		case BUNNY_JUMP:
			jump_needturn=false;
			if(left)PlaySpriteAnim(clip_bunny_anim_edgejump_left,20);
			else PlaySpriteAnim(clip_bunny_anim_edgejump_right,20);
			playSnd(snd_jump);
			statetimer=0;
			// Upward kick of one unit per tick; gravity then adds 0.1*sync back each tick.
			v.y=-1.0f;
			break;
		case BUNNY_USE:
			if(left)PlaySpriteAnim(clip_bunny_anim_turn_left,20);
			else PlaySpriteAnim(clip_bunny_anim_turn,20);
			v.x=0;
			mark_stop_arrow.GetComponent<Renderer>().enabled=true;
			statetimer=0;
			break;
		case BUNNY_FALL:
			if(left)PlaySpriteAnim(clip_bunny_anim_jumplanding_left,20);
			else PlaySpriteAnim(clip_bunny_anim_jumplanding_right,20);
			statetimer=0;
			fallstarty=pos.y;
			break;
		case BUNNY_PARACHUTE:
			PlaySpriteAnim(clip_bunny_anim_parachutist,5);
			statetimer=0;
			playSnd(snd_parachute);
			break;
		case BUNNY_FALLDEAD:
			playSnd(snd_boing);
			// Random upward speed of 2 to 4 and horizontal speed of 0 to 2.
			v.y=-2-Random.value*2;
			v.x=2-Random.value*2;
			if(v.x<0)left=true;else left=false;
			if(left)
				PlaySpriteAnim(clip_bunny_anim_turn_left,12);
			else
				PlaySpriteAnim(clip_bunny_anim_turn,12);
			break;
		case BUNNY_GO_HOUSE:
			PlaySpriteAnim(clip_bunny_anim_goin,20);
			v.x=0;
			statetimer=0;
			// The exit starts opening as soon as the bunny begins walking in.
			lvl.end.StartOpen();
			break;
		case BUNNY_BURN:
			statetimer=0;
			v.x=0;v.y=0;
			// The clouds are shrunk and pushed 45 to 50 units out to the left and right, plus one
			// roughly centred. BunnyBurn then grows them and slides the side clouds back inward.
			Vector3 move=Vector3.zero;
			lightning_cloud1.scale=new Vector3(0.3f,0.2f,1);
			lightning_cloud2.scale=new Vector3(0.3f,0.2f,1);
			lightning_cloud3.scale=new Vector3(0.2f,0.2f,1);
			move.x=-Random.Range(0f,5f)-10-35;
			move.y=-(Random.Range(0f,10f)-20);
			lightning_cloud1.transform.localPosition+=move;
			move.x=Random.Range(0f,5f)+10+35;
			move.y=-(Random.Range(0f,10f)-20);
			lightning_cloud2.transform.localPosition+=move;
			move.x=Random.Range(0f,20f)-10;
			move.y=-(Random.Range(0f,20f)-25);
			lightning_cloud3.transform.localPosition+=move;
			break;
		case BUNNY_SMOKEDIE:
			statetimer=0;
			break;
		}
		state=newstate;
	}
	void Start ()
	{
		// Read once; later changes to the level's sync are not seen by this bunny.
		sync=Level.instance.sync;
		lvl=Level.instance;
		puff.GetComponent<Renderer>().enabled=false;
		haveParachute=false;
		onground=0;
		//
		Setup();
		clip_bunny_anim_walk_left=spra.GetClipByName("bunny_walk_left");
		clip_bunny_anim_walk=spra.GetClipByName("bunny_walk");
		clip_bunny_anim_stopper=spra.GetClipByName("bunny_stopper");
		clip_bunny_anim_driller=spra.GetClipByName("bunny_driller");
		clip_bunny_anim_digger=spra.GetClipByName("bunny_digger");
		clip_bunny_anim_rocketeer=spra.GetClipByName("bunny_rocketeer");
		clip_bunny_anim_demolition=spra.GetClipByName("bunny_demolition");
		clip_bunny_anim_builder=spra.GetClipByName("bunny_builder");
		clip_bunny_anim_bridgebuilder=spra.GetClipByName("bunny_bbuilder");
		clip_bunny_anim_miner=spra.GetClipByName("bunny_miner");
		clip_bunny_anim_edgejump_left=spra.GetClipByName("bunny_edgejump_left");
		clip_bunny_anim_edgejump_right=spra.GetClipByName("bunny_edgejump_right");
		clip_bunny_anim_turn_left=spra.GetClipByName("bunny_turn_left");
		clip_bunny_anim_turn=spra.GetClipByName("bunny_turn");
		clip_bunny_anim_jumplanding_left=spra.GetClipByName("bunny_jumplanding_left");
		clip_bunny_anim_jumplanding_right=spra.GetClipByName("bunny_jumplanding_right");
		clip_bunny_anim_parachutist=spra.GetClipByName("bunny_parachute");
		clip_bunny_anim_goin=spra.GetClipByName("bunny_goin");
		Color col=Color.white;
		col.a=0;
		lightning_cloud1.color=col;
		lightning_cloud2.color=col;
		lightning_cloud3.color=col;
		// -1 keeps SetState from running the stopper or wall exit logic on the first call.
		state=-1;
		left=start_flipper;
		start_flipper=!start_flipper;
		// SetState records pos.y as fallstarty. The next line replaces it with a huge value so
		// fall distances stay negative until FixedUpdate records the real drop height.
		SetState(BUNNY_FALL,false);
		fallstarty=1000000;
		v=new Vector2(0,0);
		lvl.bunnies.Add(this);
		// Spawns at the start object, shifted 5 to the right when facing left.
		pos=Level.instance.str.pos;
		pos.z=50;
		if(left)pos.x+=5;
		Render();
	}
	/// <summary>
	/// True if any stopper lies ahead in the facing direction, less than 35 away in x and less than
	/// 20 in y. A stopper at exactly the same x is never counted.
	/// </summary>
	bool StopperTest()
	{
		int i;
		int cnt=Level.instance.stoppers.Count;
		if(left)
		{
			for(i=0;i<cnt;i++)
			{
				Vector3 p=lvl.stoppers[i].pos;
				if(p.x<pos.x && Mathf.Abs(p.x-pos.x)<STOP_X_DIST && Mathf.Abs(p.y-pos.y)<STOP_Y_DIST)return true;
			}
			return false;
		}
		for(i=0;i<cnt;i++)
		{
			Vector3 p=lvl.stoppers[i].pos;
			if(p.x>pos.x && Mathf.Abs(p.x-pos.x)<STOP_X_DIST && Mathf.Abs(p.y-pos.y)<STOP_Y_DIST)return true;
		}
		return false;
	}
	/// <summary>
	/// Plays the turn clip; BunnyWalk flips left when it ends. Subtracting v.x backs the bunny off
	/// by its current speed.
	/// </summary>
	public void StartTurn()
	{
		if(left)
			PlaySpriteAnim(clip_bunny_anim_turn_left,20);
		else
			PlaySpriteAnim(clip_bunny_anim_turn,20);
		turning=true;
		pos.x-=v.x;
	}
	/// <summary>
	/// Wall state. statetimer cycles through 0 to 120, and its half decides the facing on exit. A
	/// left-facing bunny switches to the right turn clip when its clip ends, and a right-facing one
	/// stops its clip past frame 15.
	/// </summary>
	void BunnyUse()
	{
		statetimer+=sync;
		if(statetimer>=120)statetimer-=120;
		if(left)
		{
			if(isAnimEnd())
			{
				PlaySpriteAnim(clip_bunny_anim_turn,20);
				left=false;
			}
		}
		else if(getAnimPos()>TURN_X_DIST)
		{
			spra.Stop();
		}
	}
	/// <summary>
	/// Edge jump. It speeds up by 1/13 per tick in the facing direction until the clip ends, then
	/// falls. If there is a wall ahead (solid 19 out at feet level and 5 lower) or a stopper, the
	/// last horizontal step is undone and the speed zeroed.
	/// </summary>
	void BunnyJump()
	{
		if(left) v.x-=1f/13;else v.x+=1f/13;
		bool stopp=StopperTest();
		if((left && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0) ||
		   ((left==false && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0) || stopp))
		{
			// With zero speed there is no step to undo, so the bunny is pushed back by sync
			// instead.
			if(v.x==0)
			{
				if(left)pos.x+=sync;else pos.x-=sync;
			}
			pos.x-=v.x;
			v.x=0;
			if(stopp)jump_needturn=true;//это чтобы не было багов с парашютом, если зашли на обратном входе
		}
		if(isAnimEnd()){
			SetState(BUNNY_FALL,false);}
	}
	/// <summary>
	/// Free fall with horizontal speed damped by an eighth per tick. While airborne, a falling
	/// bunny with a parachute opens it after dropping 100 below fallstarty. Landing after a drop of
	/// more than 270 is fatal; for example, fallstarty 200 and landing at 480 is a drop of 280.
	/// Otherwise the landing clip plays and statetimer=2 marks the bunny as landed.
	/// </summary>
	void BunnyFall()
	{
		v.x-=v.x/8*sync;
		if((left && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0) ||
		   ((left==false && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0)))
		{
			if(v.x==0)
			{
				if(left)pos.x+=sync;else pos.x-=sync;
			}
			pos.x-=v.x;
			v.x=0;
		}
		if(statetimer<1)
		{
			if(v.y>0 && haveParachute && pos.y-fallstarty>TIMER_ROCKET)
				{SetState(BUNNY_PARACHUTE,true);}
			if(onground>7.5f)
			{
				if(pos.y-fallstarty>270){SetState(BUNNY_FALLDEAD,false);}else
				{
					if(left)PlaySpriteAnim(clip_bunny_anim_jumplanding_left,20);
					else PlaySpriteAnim(clip_bunny_anim_jumplanding_right,20);
					statetimer=2;
				}
			}
		}
		else //приземлен
		{
			if(isAnimEnd()){SetState(BUNNY_WALK,false);onground=ONGROUNDMAX;}
		}
	}
	/// <summary>
	/// FixedUpdate has already added gravity. While sinking, v.y loses a third of gravity plus a
	/// tenth of itself per sync step, which caps the descent. With sync 1, v' = 0.9*(v+0.0667),
	/// settling near 0.6. A parachute landing is never fatal.
	/// </summary>
	void BunnyParachute()
	{
		if(v.y>0)
		{
			v.y-=sync*Bunny.SPEED_GRAVITY/3;
			v.y-=v.y*sync*Bunny.SPEED_GRAVITY;
		}
		v.x-=v.x/8*sync;
		if((left && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0) ||
		   ((left==false && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0)))
		{
			if(v.x==0)
			{
				if(left)pos.x+=sync;else pos.x-=sync;
			}
			pos.x-=v.x;
			v.x=0;
		}
		if(statetimer<1)
		{
			if(onground>7.5f)
			{
				if(left)PlaySpriteAnim(clip_bunny_anim_jumplanding_left,20);
				else PlaySpriteAnim(clip_bunny_anim_jumplanding_right,20);
				statetimer=2;
			}
		}
		else //приземлен
		{
			if(isAnimEnd()){SetState(BUNNY_WALK,false);onground=ONGROUNDMAX;}
		}
	}
	/// <summary>
	/// Tumbling death. The bunny dies once it is 2500 below fallstarty. Meanwhile it spins by sync
	/// degrees per tick and grows by 1/220 per tick, with x growing away from zero so mirroring
	/// holds. FixedUpdate skips ground snapping in this state, so the bunny falls through terrain.
	/// </summary>
	void BunnyFallDead()
	{
		if(pos.y-fallstarty>2500){SetState(BUNNY_DEAD,false);}
		if(v.x>0)rot+=sync;else rot-=sync;
		if(scale.x>0)scale.x+=sync/220f;else scale.x-=sync/220f;
		scale.y+=sync/220f;
		if(isAnimEnd())
		{
			left=!left;
			if(left)
				PlaySpriteAnim(clip_bunny_anim_turn_left,12);
			else
				PlaySpriteAnim(clip_bunny_anim_turn,12);
		}
	}
	/// <summary>
	/// Lightning death. ClipFps drops by 3 per tick down to zero. The cloud alpha reaches 0.75
	/// within the first tick because tim is capped at 1. Until statetimer reaches 20, the side
	/// clouds slide inward by 1.45*sync per tick and grow quickly. After 20, ash appears, the clip
	/// pauses and cloud growth slows to 0.005*sync.
	/// </summary>
	void BunnyBurn()
	{
		float firetimer=20;
		Vector3 cscale;
		Vector3 cpos=Vector3.zero;
		statetimer+=sync;
		spra.ClipFps-=sync*3;
		if(spra.ClipFps<0) spra.ClipFps=0;
		float tim=statetimer; if(tim>1) tim=1;
		float cspeed=sync*0.005f;
		if(statetimer<firetimer)
		{
			cspeed=sync*0.029f;
			cpos=lightning_cloud1.transform.localPosition;
			cpos.x+=cspeed*50;
			lightning_cloud1.transform.localPosition=cpos;
			cpos=lightning_cloud2.transform.localPosition;
			cpos.x-=cspeed*50;
			lightning_cloud2.transform.localPosition=cpos;
		}
		else
		{
			if(ash.activeInHierarchy==false) ash.SetActive(true);
			spra.Pause();
		}
		
		cscale=lightning_cloud1.scale;
		cscale.x+=cspeed*1.09f;
		cscale.y+=cspeed*1.01f;
		lightning_cloud1.scale=cscale;
		cscale=lightning_cloud2.scale;
		cscale.x+=cspeed*1.08f;
		cscale.y+=cspeed*1.03f;
		lightning_cloud2.scale=cscale;
		cscale=lightning_cloud3.scale;
		cscale.x+=cspeed*1.07f;
		cscale.y+=cspeed*1.02f;
		lightning_cloud3.scale=cscale;
		
		Color col=lightning_cloud1.color;
		col.a=tim*0.75f;
		lightning_cloud1.color=col;
		lightning_cloud2.color=col;
		lightning_cloud3.color=col;
		
		// Over the 20 ticks after firetimer, RGB goes from 1 to 0; over the next 20, alpha goes
		// from 1 to 0; after that the bunny is DEAD. For example, statetimer 50 gives alive_timer
		// 30, RGB 0 and alpha 0.5.
		if(statetimer>firetimer)
		{
			float alive_timer=statetimer-firetimer;
			float spra_col=1f-alive_timer/firetimer;
			float spra_alpha=1;
			if(alive_timer>firetimer){spra_col=0;spra_alpha=1-(alive_timer-firetimer)/firetimer;}
			if(alive_timer>firetimer*2){SetState(BUNNY_DEAD,false);}
			Color newcol;
			newcol.r=newcol.g=newcol.b=spra_col;
			newcol.a=spra_alpha;
			spr.color=newcol;
		}
	}
	/// <summary>
	/// From 0 to 20 ticks the sprite greys from 1 to 0.7. From 20 to 80 its alpha fades from 1 to
	/// 0, and then it is DEAD. For example, statetimer 50 gives grey 0.7 and alpha 0.5. Horizontal
	/// speed decays by 1% per tick.
	/// </summary>
	void BunnySmokeDie()
	{
		statetimer+=sync;
		float cval=1-statetimer/20*0.3f;
		float cval2=1;
		v.x-=v.x*sync*0.01f;
		if(statetimer>20)
		{
			cval=0.7f;
			cval2=1-(statetimer-20)/60;
			if(statetimer>20+60)
			{
				SetState(BUNNY_DEAD,false);
			}
		}
		Color col;
		col.r=col.g=col.b=cval;
		col.a=cval2;
		spr.color=col;
	}
	/// <summary>
	/// Wall-ahead test. Both probes must be solid: 17 ahead at 4 above the feet, and 19 ahead at 2
	/// above.
	/// </summary>
	bool TurnTest()
	{
		if(left)
		{
			if(lvl.TestCollPixel((int)pos.x-FLIP_X_DIST+2,(int)(pos.y-4),CollisionB.DIR_SIDE)>0 && 
			   lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y-2),CollisionB.DIR_SIDE)>0)
			{
				return true;
			}
		}
		else
		{
			if(lvl.TestCollPixel((int)pos.x+FLIP_X_DIST-2,(int)(pos.y-4),CollisionB.DIR_SIDE)>0 && 
			   lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y-2),CollisionB.DIR_SIDE)>0)
			{
				return true;
			}
		}
		return false;
	}
	void BunnyWalk()
	{
		// The exit is reached within 10 in x and 20 in y of a point 36 above end.pos.
		if(Mathf.Abs(lvl.end.pos.x-pos.x)<10 && Mathf.Abs(lvl.end.pos.y-36-pos.y)<20)
		{
			SetState(BUNNY_GO_HOUSE,false);
			return;
		}
		// After about five ticks without ground contact, the bunny jumps off the edge if all four
		// probes ahead are empty, at feet+40, +50, +45 and 20 above. Brick pixels count only for
		// the nearest probe.
		if(onground<10)
		{
			bool ciltest=true;
			if(left)
			{
				if(lvl.TestCollPixel((int)(pos.x-10),(int)pos.y+40,CollisionB.DIR_BOTTOM | CollisionB.DIR_BRICK)!=0)ciltest=false;
				else if(lvl.TestCollPixel((int)(pos.x-ONGROUNDMAX),(int)pos.y+50,CollisionB.DIR_BOTTOM)!=0)ciltest=false;//просто BOTTOM в цилиндре не работает т.к. увеличивает
				else if(lvl.TestCollPixel((int)(pos.x-30),(int)pos.y+45,CollisionB.DIR_BOTTOM)!=0)ciltest=false;
				else if(lvl.TestCollPixel((int)(pos.x-30),(int)pos.y-20,CollisionB.DIR_BOTTOM)!=0)ciltest=false;
			}
			else
			{
				if(lvl.TestCollPixel((int)(pos.x+10),(int)pos.y+40,CollisionB.DIR_BOTTOM | CollisionB.DIR_BRICK)!=0)ciltest=false;
				else if(lvl.TestCollPixel((int)(pos.x+ONGROUNDMAX),(int)pos.y+50,CollisionB.DIR_BOTTOM)!=0)ciltest=false;//просто BOTTOM не работает т.к. увеличивает
				else if(lvl.TestCollPixel((int)(pos.x+30),(int)pos.y+45,CollisionB.DIR_BOTTOM)!=0)ciltest=false;
				else if(lvl.TestCollPixel((int)(pos.x+30),(int)pos.y-20,CollisionB.DIR_BOTTOM)!=0)ciltest=false;
			}
			if(ciltest)
			{
				SetState(BUNNY_JUMP,false);
				return;
			}
		}
		// v.x restarts from zero each grounded tick so walk speed does not build up; with no
		// ground at all the bunny falls.
		if(onground>0)v.x=0;
		else {SetState(BUNNY_FALL,false);return;}
		// While the turn clip plays, the bunny is pushed backwards at 0.25 per tick.
		if(turning)
		{
			if(onground>0)
			{
				if(left)v.x+=Bunny.SPEED_ROCKET;else v.x-=Bunny.SPEED_ROCKET;
			}
			if(isAnimEnd())
			{
				turning=false;
				left=!left;
				if(left)PlaySpriteAnim(clip_bunny_anim_walk_left,20);
				else PlaySpriteAnim(clip_bunny_anim_walk,20);
			}
		}
		else 
		{
			if(onground>0)
			{
				if(left)v.x-=Bunny.SPEED_BUNNY_WALK;else v.x+=Bunny.SPEED_BUNNY_WALK;
			}
			bool turn=TurnTest();
			// A wall ahead undoes this tick's step whether or not a turn follows.
			if(turn)pos.x-=v.x;//это чтобы хвост стены не поворачивал
			// Turns start only when firmly grounded. A stopper or a pending jump turn comes first,
			// undoing the step again; otherwise a wall triggers the turn.
			if(onground>7.5f){
			if(StopperTest() || jump_needturn)
			{
				jump_needturn=false;
				pos.x-=v.x;
				StartTurn();
			}
			else if(turn)StartTurn();}
		}
	}
	/// <summary>
	/// For the first 66.666 ticks, speed grows linearly and overrides gravity; for example,
	/// statetimer 30 gives v.x ±3 and v.y -2, which is upward. After that, v.x decays by 1/20 per
	/// tick and gravity takes over. A wall ahead cancels horizontal motion. While rising, solid
	/// ground 20 above at either side cancels vertical motion. The rocket ends at tick 100.
	/// </summary>
	void BunnyRocket()
	{
		if(statetimer<66.666f)//TIMER_ROCKET*2/3
		{
			if(left)v.x=-statetimer/10;else v.x=statetimer/10;
			v.y=-statetimer/ONGROUNDMAX;
		}
		else
		{
			v.x-=v.x/20*sync;
		}
		if(left && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0 ||
		   (left==false && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y),CollisionB.DIR_SIDE)>0 && lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y+5),CollisionB.DIR_SIDE)>0))
		{
			if(v.x==0)
			{
				if(left)pos.x+=sync;else pos.x-=sync;
			}
			pos.x-=v.x;
			v.x=0;
		}
		if(v.y<0)
		{
			if(lvl.TestCollPixel((int)pos.x-FLIP_X_DIST,(int)(pos.y-20),CollisionB.DIR_SIDE)>0 ||
			   lvl.TestCollPixel((int)pos.x+FLIP_X_DIST,(int)(pos.y-20),CollisionB.DIR_SIDE)>0)
			{
				pos.y-=v.y;
				v.y=0;
			}
		}
		statetimer+=sync;
		if(statetimer>=TIMER_ROCKET)
		{
			SetState(BUNNY_WALK,true);
		}
			
	}
	/// <summary>
	/// statetimer is the not-thrown flag, so exactly one bomb spawns at frame 13 of each clip. The
	/// bunny then walks and turns away.
	/// </summary>
	void BunnyBomb()
	{
		v.x=0;
		if(getAnimPos()>=13 && statetimer>0)
		{
			statetimer=0;
			Bomb bomb=((GameObject)Object.Instantiate(prefab_bomb)).GetComponent<Bomb>();
			bomb.SetPos(pos,left);
		}
		if(isAnimEnd())
		{
			SetState(BUNNY_WALK,false);
			StartTurn();
		}
	}
	/// <summary>
	/// Builder cycle, with statetimer=1 meaning a brick is pending. At frame 15 a brick is laid 2
	/// above the feet; from frame 18 the bunny climbs 1 across and 0.5 up per tick. When the clip
	/// wraps below frame 10, one brick is counted off, and at zero the bunny walks and turns. The
	/// high brick sound plays when fewer than 3 bricks remain.
	/// </summary>
	void BunnyBuild()
	{
		v.x=0;
		if(statetimer>0 && getAnimPos()>=TURN_X_DIST)
		{
			statetimer=0;
			
			if(brickcnt<3){playSnd(snd_brickhigh);}else{playSnd(snd_bricklow);}
			
			GameObject brick_obj=(GameObject)Object.Instantiate(prefab_brick_orange);
			Brick brick=brick_obj.GetComponent<Brick>();
			Vector3 cpos=pos;cpos.y-=2;
			lastbricky=cpos.y;
			brick.SetPos(cpos,left);
		}
		else if(getAnimPos()>=18)
		{
			if(left)v.x=-Bunny.SPEED_BUNNY_BUILD;else v.x=Bunny.SPEED_BUNNY_BUILD;
			v.y=-Bunny.SPEED_BUNNY_BUILD/2;
		}
		
		if(statetimer==0 && getAnimPos()<10)
		{
			statetimer=1;
			brickcnt--;
			if(brickcnt<=0)
			{
				SetState(BUNNY_WALK,true);
				StartTurn();return;
			}
		}
		// Building also ends after a climb of more than 18, or on a stopper or wall ahead.
		if(lastbricky-pos.y>18)SetState(BUNNY_WALK,true);
		else if(StopperTest())SetState(BUNNY_WALK,true);
		else if(TurnTest())SetState(BUNNY_WALK,true);
	}
	/// <summary>
	/// Same cycle as the builder, but the brick is laid at feet level with a 1.5 upward hop. The
	/// bunny moves 1.1 across from frame 18, the rise limit is 20, and it does not turn when the
	/// bricks run out.
	/// </summary>
	void BunnyBridge()
	{
		v.x=0;
		if(statetimer>0 && getAnimPos()>=14)
		{
			statetimer=0;
			v.y=-1.5f;
			if(brickcnt<3){playSnd(snd_brickhigh);}else{playSnd(snd_bricklow);}
			//
			GameObject brick_obj=(GameObject)Object.Instantiate(prefab_brick_green);
			Brick brick=brick_obj.GetComponent<Brick>();
			brick.SetPos(pos,left);
			lastbricky=pos.y;
		}
		else if(getAnimPos()>=18)
		{
			if(left)v.x=-Bunny.SPEED_BUNNY_BRIDGE;else v.x=Bunny.SPEED_BUNNY_BRIDGE;
		}
		
		if(statetimer==0 && getAnimPos()<10)
		{
			statetimer=1;
			brickcnt--;
			if(brickcnt<=0)
			{
				Debug.Log("OUT OF BRICK!");
				SetState(BUNNY_WALK,true);return;
			}
		}
		if(lastbricky-pos.y>20){SetState(BUNNY_WALK,true);Debug.Log("BRICK Y OFFSET!");}
		else if(StopperTest()){Debug.Log("BRICK STOPPER!");SetState(BUNNY_WALK,true);}
		else if(TurnTest()){Debug.Log("BRICK TURN!");SetState(BUNNY_WALK,true);}
		
	}
	/// <summary>
	/// The first tick creates a downward capsule and sets statetimer to 10. On later ticks the
	/// bunny sinks at a constant 0.8, which replaces gravity.
	/// </summary>
	void BunnyDrill()
	{
		if(statetimer==0)
		{
			capsule=lvl.col.getCapsule(pos.x,pos.y,Coll_capsule.DOWN,left);
			statetimer=10;
		}
		else
		{
			float drill_sound=10;
			statetimer+=sync;
			if(statetimer>drill_sound){playSnd(snd_drill);statetimer--;}
			// While grounded, the capsule reaches 8 below the feet and bricks at its end are
			// cleared.
			if(onground>=ONGROUNDMAX/2)capsule.SetLen(pos.y-capsule.str.y+8);
			lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
			v.y=0.8f;
			// Once ground is lost and the bunny is more than 15 below the last grounded y, the
			// capsule reaches 15 past the feet, is cleared once more, and the bunny falls.
			if(onground<=0)
			{
				if(pos.y-drillstopy>ONGROUNDMAX)
				{
					capsule.SetLen(pos.y-capsule.str.y+ONGROUNDMAX);
					lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
					SetState(BUNNY_FALL,true);
				}
			}
			else
			{
				drillstopy=pos.y;
			}
		}
	}
	/// <summary>
	/// Horizontal digging. The capsule length follows the distance travelled. Solid ground is
	/// probed 22 ahead at three heights. One of three dig sounds plays once per cycle after frame
	/// 10, guarded by denysnd.
	/// </summary>
	void BunnyPick()
	{
		v.x=left?-Bunny.SPEED_ROCKET:Bunny.SPEED_ROCKET;
		bool istest;
		if(getAnimPos()<10)
		{
			denysnd=false;
		}
		else
		{
			if(!denysnd)
			{
				int d=Random.Range(0,3);
				if(d==0) playSnd(snd_dig);else if(d==1) playSnd(snd_dig2);else playSnd(snd_dig3);
			}
			denysnd=true;
		}
		if(left)
		{
			float fulllen=capsule.len+Mathf.Abs(v.x*sync);
			capsule.SetLen(capsule.str.x-pos.x);
			istest=lvl.TestCollPixel((int)(pos.x-22),(int)pos.y-13,CollisionB.DIR_SIDE)>0;
			istest|=lvl.TestCollPixel((int)(pos.x-22),(int)pos.y+5,CollisionB.DIR_SIDE)>0;
			istest|=lvl.TestCollPixel((int)(pos.x-22),(int)pos.y+6+FLIP_X_DIST-3,CollisionB.DIR_SIDE)>0;
			lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
		}
		else
		{
			capsule.SetLen(pos.x-capsule.str.x);
			istest=lvl.TestCollPixel((int)(pos.x+22),(int)pos.y-13,CollisionB.DIR_SIDE)>0;
			istest|=lvl.TestCollPixel((int)(pos.x+22),(int)pos.y+5,CollisionB.DIR_SIDE)>0;
			istest|=lvl.TestCollPixel((int)(pos.x+22),(int)pos.y+6+FLIP_X_DIST-3,CollisionB.DIR_SIDE)>0;
			lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
		}
		// While there is solid ground ahead and underfoot, statetimer is held at 1. Otherwise it
		// counts up: past 30 the step is doubled each tick, and past 60 the bunny walks.
		if(istest==false || onground<=0)
		{
			statetimer+=sync;
		}
		else
		{
			statetimer=1;
			if(getAnimPos()>10)
			{
				if(dust_played==false){dust_pick.GetComponent<ParticleSystem>().Play();dust_played=true;}
			}
			else dust_played=false;
		}
		if(statetimer>30){v.x*=2;
		if(statetimer>60)SetState(Bunny.BUNNY_WALK,true);}
		
	}
	/// <summary>
	/// Diagonal digging. The capsule grows by half the step each tick, then v.x is halved, so the
	/// net speed is 0.125 per tick. The sound plays once per cycle from frame 14. Falling out works
	/// as in BunnyDrill.
	/// </summary>
	void BunnySpade()
	{
		v.x=left?-Bunny.SPEED_ROCKET:Bunny.SPEED_ROCKET;
		if(getAnimPos()<14)
		{
			denysnd=false;
		}
		else
		{
			if(!denysnd)
			{
				playSnd(snd_spade);
			}
			denysnd=true;
		}
		if(left)
		{
			float fulllen=capsule.len+Mathf.Abs(v.x*sync/2);
			capsule.SetLen(fulllen);
		}
		else
		{
			float fulllen=capsule.len+Mathf.Abs(v.x*sync/2);
			capsule.SetLen(fulllen);
		}
		lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
		v.x/=2;
		if(onground<=0)
		{
			if(pos.y-drillstopy>ONGROUNDMAX)
			{
				capsule.SetLen(capsule.len+ONGROUNDMAX);
				lvl.ExplodeBricks(capsule.stp.x,capsule.stp.y,EXPLODE_BRICK_SIZE);
				SetState(BUNNY_FALL,true);
			}
		}
		else
		{
			if(getAnimPos()>10)
			{
				// The dust effect is picked by BunnyMania2.world_idx-1, so world_idx must be
				// between 1 and the length of dust_spade.
				if(dust_played==false){dust_spade[BunnyMania2.world_idx-1].GetComponent<ParticleSystem>().Play();dust_played=true;}
			}
			else dust_played=false;
			drillstopy=pos.y;
		}
	}
	/// <summary>
	/// For the first 16 ticks the bunny walks toward the exit's x at 0.5. From 16 to 30 it fades
	/// and shrinks; for example, at 24: tim 0.5, alpha 0.5, scale 0.75, and pos.y grows by 0.25
	/// because scale.y-1 is negative. After 30 it is hidden in the house and 50 points are scored.
	/// </summary>
	void BunnyGoHouse()
	{
		statetimer+=sync;
		v.x=0;
		if(statetimer>30)
		{
			SetState(BUNNY_IN_HOUSE,false);
			GetComponent<Renderer>().enabled=false;
			lvl.AddScore(pos,50,ScoreMark.SCR_COLOR_TURK);
		}
		else if(statetimer>16)
		{
			float tim=(statetimer-16)/16;
			setAlpha(1-tim);
			scale.x=1-tim/2;
			scale.y=1-tim/2;
			pos.y-=scale.y-1;
			if(denysnd==false)
			{
				// One of two cheers plays once; the second has a 70% chance.
				if(Random.value>0.3f){playSnd(snd_jipi02);}else{playSnd(snd_jipi01);}
				denysnd=true;
			}
		}
		else
		{
			if(lvl.end.pos.x>pos.x)v.x=0.5f;else if(lvl.end.pos.x<pos.x)v.x=-0.5f;
		}
	}
	void FixedUpdate ()
	{
		
		// Update overwrites this z every frame.
		pos.z=20;

		if(state==Bunny.BUNNY_IN_HOUSE || state==Bunny.BUNNY_DEAD)
		{
			return;
		}
		// The bunny is marked DEAD here but the rest of this tick still runs; the next tick
		// returns early.
		if(pos.y>lvl.level_h+600)
		{
			Debug.Log("Bunny DEAD!");
			SetState(BUNNY_DEAD,false);
		}
		{
			if(starttimer>0)
			{
				starttimer-=sync;
				if(starttimer<=0)
				{
					lvl.str.DropBunny();
					fallstarty=lvl.str.pos.y;
					// Set directly because Start already ran SetState(BUNNY_FALL).
					state=BUNNY_FALL;
					playSnd(snd_bunny_appear);
				}
				return;
			}
			//
			v.y+=sync*SPEED_GRAVITY;
			// Gravity was added just above, before the handler, so handlers can replace v.y
			// (rocket, drill) or damp it (parachute).
			switch(state)
			{
			case Bunny.BUNNY_ROCKET:
				BunnyRocket();
				break;
			case Bunny.BUNNY_WALK:
				BunnyWalk();
				break;
			case Bunny.BUNNY_BOMB:
				BunnyBomb();
				break;
			case Bunny.BUNNY_BUILD:
				BunnyBuild();
				break;
			case Bunny.BUNNY_BRIDGE:
				BunnyBridge();
				break;
			case Bunny.BUNNY_DRILL:
				BunnyDrill();
				break;
			case Bunny.BUNNY_PICK:
				BunnyPick();
				break;
			case Bunny.BUNNY_SPADE:
				BunnySpade();
				break;
			case Bunny.BUNNY_JUMP:
				BunnyJump();
				break;
			case Bunny.BUNNY_USE:
				BunnyUse();
				break;
			case Bunny.BUNNY_FALL:
				BunnyFall();
				break;
			case Bunny.BUNNY_PARACHUTE:
				BunnyParachute();
				break;
			case Bunny.BUNNY_FALLDEAD:
				BunnyFallDead();
				break;
			case Bunny.BUNNY_GO_HOUSE:
				BunnyGoHouse();
				break;
			case Bunny.BUNNY_BURN:
				BunnyBurn();
				break;
			case Bunny.BUNNY_SMOKEDIE:
				BunnySmokeDie();
				break;
			}
			pos.x+=v.x*sync;
			pos.y+=v.y*sync;
			// Ground snap. It scans 15 pixels starting 15 below the feet. For each solid one it
			// either snaps pos.y to that row or lifts it by sync/4, whichever moves less. For
			// example, with pos.y 100 and sync 1, a hit at i=14 targets 100 and snaps; a hit at
			// i=5 targets 91, so pos.y only lifts to 99.75.
			if(state!=Bunny.BUNNY_FALLDEAD)
			{
				
				for(int i=0;i<TURN_X_DIST;i++)
				{
					bool t = lvl.TestCollPixel((int)(pos.x), (int)(pos.y + i + 15), CollisionB.DIR_BOTTOM | CollisionB.DIR_BRICK) > 0;
					if (t)
					{
						if(pos.y-sync/4<=(int)(pos.y)-TURN_X_DIST+i+1)pos.y=(int)(pos.y)-TURN_X_DIST+i+1;else pos.y-=sync/4;
						if(v.y>0)v.y=0;
						onground=ONGROUNDMAX;
					}
				}
				
			}
	    	// A grounded bunny ends each tick with onground at 15 minus sync.
	    	onground-=sync;
			

		}
	}
	
	//extra fun
	void MyActive(GameObject obj,bool show)
	{
		// SetActive is called only when the active state actually changes.
		if(obj.activeInHierarchy && show==false)obj.SetActive(false);
		if(obj.activeInHierarchy==false && show)obj.SetActive(true);
	}
	void Update()
	{
		if(puff.isAnimEnd()){puff.GetComponent<Renderer>().enabled=false;}
		// Depth comes from y, and the lines below adjust it by state and facing.
		pos.z=pos.y/1000+40;
		
		// The sprite is mirrored only in left-facing tool states that have no left clip. Other
		// states use their _left clips and keep +1. States that animate scale themselves are left
		// alone.
		if(state!=BUNNY_FALLDEAD && state!=BUNNY_SMOKEDIE && state!=BUNNY_GO_HOUSE)
		{
			if(left) 
			{       if((state==BUNNY_BOMB && !turning) || (state==BUNNY_ROCKET || state==BUNNY_SPADE || state==BUNNY_PICK || state==BUNNY_BUILD || state==BUNNY_BRIDGE)) scale.x=-1;
				    else scale.x=+1;
			}
			else scale.x=+1;
		}
		//фикс неправильного z у короля драгонов
		if(state==BUNNY_USE)pos.z=69;
		if(left)pos.z-=20;
		if(state==BUNNY_WALK || state==BUNNY_JUMP)pos.z+=1;
		// Out of play or waiting to drop: the clouds fade by 0.05*sync alpha per frame and are
		// deactivated at zero.
		if(state==BUNNY_IN_HOUSE || state==BUNNY_DEAD || starttimer>0)
		{
			if(lightning_cloud1.gameObject.activeInHierarchy)
			{
				Color col=lightning_cloud1.color;
				col.a-=sync*0.05f;
				lightning_cloud1.color=col;
				lightning_cloud2.color=col;
				lightning_cloud3.color=col;
				if(lightning_cloud1.color.a<=0)
				{
					lightning_cloud1.gameObject.SetActive(false);
					lightning_cloud2.gameObject.SetActive(false);
					lightning_cloud3.gameObject.SetActive(false);
				}
			}
			if(starttimer>0)
			{
				Vector3 npos=Vector3.one*10000;transform.position=npos;
			}
		}
		else
		{

			if(state==BUNNY_BUILD || state==BUNNY_BRIDGE) 
			{
				if(num_brickcnt.gameObject.activeInHierarchy==false)
				{
					num_brickcnt.gameObject.SetActive(true);
				}
				if(state==BUNNY_BUILD)num_brickcnt.SetNum(brickcnt,Color_Orange_Brick);
				else num_brickcnt.SetNum(brickcnt,Color_Green_Brick);
				// Keeps the sign of the counter's x scale in step with the bunny's transform.
				if(((transform.localScale.x>0) ^ (num_brickcnt.transform.localScale.x>0)))
				{
					Vector3 nscale=num_brickcnt.transform.localScale;
					nscale.x=-nscale.x;
					num_brickcnt.transform.localScale=nscale;
				}
			}
			else if(num_brickcnt.gameObject.activeInHierarchy)
			{
				num_brickcnt.gameObject.SetActive(false);
			}
			if(state==BUNNY_BURN)
			{
				float half=20;
				// Between statetimer 20 and 30 the lightning shows and thunder plays once;
				// SetState clears denysnd when the burn starts.
				if(statetimer>half && statetimer-half<half/2)
				{
					if(lightning.gameObject.activeInHierarchy==false)
					{
						lightning.gameObject.SetActive(true);
					}
					if(denysnd==false)
					{
						playSnd(snd_thunder);//форсирую
					}
					denysnd=true;
				}
				else if(lightning.gameObject.activeInHierarchy)
				{
					lightning.gameObject.SetActive(false);
				}
				if(lightning_cloud1.gameObject.activeInHierarchy==false)
				{
					lightning_cloud1.gameObject.SetActive(true);
					lightning_cloud2.gameObject.SetActive(true);
					lightning_cloud3.gameObject.SetActive(true);
				}
			}
			//перемещение стопера
			if(state==BUNNY_USE && HudToolbar.instance.GetCurrentTool()==0 || state==BUNNY_STOP && HudToolbar.instance.GetCurrentTool()==0)
			{
				// With toolbar tool 0 selected, a stopper or wall shows an arrow for the direction
				// the bunny will take when released, using the same below-60 rule as SetState.
				Vector3 arrow_scale=mark_stop_arrow.transform.localScale;
				if(state==BUNNY_STOP)
				{
					if(getAnimPos()<60)arrow_scale.x=1;else arrow_scale.x=-1;
				}
				else
				{
					if(statetimer<60)arrow_scale.x=1;else arrow_scale.x=-1;
				}
				mark_stop_arrow.transform.localScale=arrow_scale;
				MyActive(mark_stop_arrow,true);
				MyActive(mark_parachute,false);
			}
			else
			{

				MyActive(mark_stop_arrow,false);
				// The parachute mark shows while a parachute is held and the state id is below 18.
				MyActive(mark_parachute,haveParachute && state<BUNNY_PARACHUTE);
			}

			Render();
			Vector3 npos=transform.position;
			// After Render, the transform is lifted by 26*scale.y², and 10 less while drilling.
			npos.y+=26*scale.y*scale.y;
			if(state==BUNNY_DRILL)npos.y-=10;
			transform.position=npos;
			// Rotation is rebuilt from identity, so rot is an absolute angle, not a per-frame
			// step.
			if(rot!=0)
			{
				transform.localRotation=Quaternion.identity;
				transform.Rotate(0,0,rot);
			}
		}
	}
}
