/*
 * Creates the prefabs a world's Level instantiates and stores them in its prefab fields. Each is
 * built on a new object by Obj, given Part children, clips and audio, then registered through P.
 * Obj fills every public AudioClip field with a clip named after the field, so fields such as
 * snd_lift are set before later steps read them. Strip gives an object a stopped four-frame clip,
 * and Switch builds the three switch kinds from one layout plus a wiring callback. The GUI camera
 * is used only so the switch buttons can align to it.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The prefabs a world scene's Level holds (and the bricks and bomb its bunnies hold), kept
	/// outside the scene: placeholder sprites, clips with the frame counts the code counts on, and
	/// a sound for every AudioClip field.
	/// </summary>
	public static class WorldPrefabs
	{
		public static void Make(Level lvl, Camera gui)
		{
			// The bunny comes first; MakeBunny also builds its brick and bomb prefabs.
			lvl.prefab_Bunny = MakeBunny();
			GameObject score = Build.Make("ScoreMark");
			// Four digits 12 apart, laid right to left: num1 at 0, num10 at -12, num100 at -24,
			// num1000 at -36.
			Build.Digits(score, 4, 12);
			score.AddComponent<ScoreMark>();
			lvl.prefab_Score = Build.Prefab(score);

			Obj_str str = Obj<Obj_str>("Obj_start", null);
			str.hat = Part(str, "hat", "hat").gameObject;
			// The puff starts inactive, with a 10-frame once clip at 20 fps, which lasts half a
			// second.
			str.puff = Build.Inactive(Part(str, "puff", "hat_puff_0").gameObject);
			Build.Animator(str.puff, Build.Clip("hat_puff", 10, 20, false));
			Build.Audio(str.puff);
			lvl.prefab_Obj_start = P(str);

			Obj_end end = Obj<Obj_end>("Obj_end", "door_0", true);
			// There is no default clip, so the 8-frame door clip plays only when asked; the object
			// already shows door_0 from Obj, so Animator adds no sprite.
			Build.Animator(end.gameObject, null, Build.Clip("door", 8, 20, false));
			end.lamp = Part(end, "lamp", "lamp", 0, 40);
			lvl.prefab_Obj_end = P(end);

			Obj_powerup pw = Obj<Obj_powerup>("Obj_powerup", "carrot_s", true);
			Build.Digits(pw.gameObject, 2, 12);
			lvl.prefab_Obj_powerup = P(pw);
			lvl.prefab_Obj_sign = P(Obj<Obj_sign>("Obj_sign", "sign_bunny_s"));

			Obj_beehive hive = Obj<Obj_beehive>("Obj_beehive", "beehive");
			// Three bees, each with its own AudioSource but no clip.
			for (int i = 1; i <= 3; i++) Build.Audio(Part(hive, "bee" + i, "bee").gameObject);
			lvl.prefab_Obj_beehive = P(hive);
			lvl.prefab_Obj_deathfog = P(Obj<Obj_deathfog>("Obj_deathfog", "deathfog"));
			lvl.prefab_Obj_swamptrap = P(Obj<Obj_swamptrap>("Obj_swamptrap", "swamptrap"));
			lvl.prefab_Obj_treeeye = P(Obj<Obj_treeeyes>("Obj_treeeye", "tree_eyes1"));
			lvl.prefab_Obj_icetrap = Ice("Obj_icetrap", "icetrap");
			lvl.prefab_Obj_icebridge = Ice("Obj_icebridge", "icebridge");

			Obj_chairlift cl = Obj<Obj_chairlift>("Obj_chairlift", "chairlift");
			// Obj added no source here because audio was false; this one loops the chairlift
			// sound.
			Build.Audio(cl.gameObject, Build.Sound("snd_chairlift")).loop = true;
			// The gears child gets a stopped four-frame strip before Obj_chairlift_gears is added
			// to it.
			cl.gears = Strip(Part(cl, "gears", "chairlift_gears_0", 0, 100).gameObject, "chairlift_gears").AddComponent<Obj_chairlift_gears>();
			cl.icon_gear = Part(cl, "icon_gear", "icon_gear", 0, 60);
			lvl.prefab_Obj_chairlift = P(cl);
			lvl.prefab_Obj_chairlift_wheel = Build.Prefab(Strip(Obj<Obj_chairlift_wheel>("Obj_chairlift_wheel", "chairlift_wheel_0").gameObject, "chairlift_wheel"));

			Obj_lift lift = Obj<Obj_lift>("Obj_lift", "lift_0");
			Strip(lift.gameObject, "lift");
			// snd_lift is read only after Obj's pass over AudioClip fields, and it becomes the
			// looping source clip.
			Build.Audio(lift.gameObject, lift.snd_lift).loop = true;
			lift.icon_gear = Part(lift, "icon_gear", "icon_gear", 0, -30);
			lvl.prefab_Obj_lift = P(lift);
			lvl.prefab_Obj_tram = Build.Prefab(Strip(Obj<Obj_tram>("Obj_tram", "tram_0", true).gameObject, "tram"));
			lvl.prefab_Obj_passanger = Car("passanger", false);
			lvl.prefab_Obj_passanger_front = Car("passanger_front", true);

			// Each switch type has its own gear, left and right fields, so a lambda assigns them;
			// only the lift switch passes true for the vertical layout.
			lvl.prefab_Obj_chairlift_switch = Switch<Obj_chairlift_switch>("Obj_chairlift_switch", gui, false, (s, g, l, r) => { s.gear = g; s.left = l; s.right = r; });
			lvl.prefab_Obj_lift_switch = Switch<Obj_lift_switch>("Obj_lift_switch", gui, true, (s, g, l, r) => { s.gear = g; s.left = l; s.right = r; });
			lvl.prefab_Obj_passanger_switch = Switch<Obj_passanger_switch>("Obj_passanger_switch", gui, false, (s, g, l, r) => { s.gear = g; s.left = l; s.right = r; });

			lvl.prefab_Obj_volume = P(Obj<Obj_volflares>("Obj_volume", "volflares"));
			lvl.prefab_Obj_volume_small = P(Obj<Obj_volflares>("Obj_volume_small", "volflares_small"));
			lvl.prefab_Obj_hint_arrow = P(Obj<Obj_hint_arrow>("Obj_hint_arrow", "hint_arrow"));
			lvl.prefab_Obj_hint_builder = P(Obj<Obj_hint_builder>("Obj_hint_builder", "hint_builder"));
			// The bbuilder hint reuses the Obj_hint_builder component with a different sprite.
			lvl.prefab_Obj_hint_bbuilder = P(Obj<Obj_hint_builder>("Obj_hint_bbuilder", "hint_bbuilder"));
			Obj_hint_num hn = Obj<Obj_hint_num>("Obj_hint_number", null);
			Build.Digits(hn.gameObject, 2, 12);
			lvl.prefab_Obj_hint_number = P(hn);
		}

		/// <summary>The bunny: every clip Bunny.Start names (loops, then once-clips whose end
		/// moves the state on), its marks, effects, tutorial ring, and the brick and bomb prefabs.</summary>
		static GameObject MakeBunny()
		{
			Bunny b = Obj<Bunny>("Bunny", "bunny", true);
			// With loops at 10, walk through parachute loop and demolition through goin play once;
			// each name gets the bunny_ prefix, e.g. bunny_walk with 16 frames. With no default
			// clip, the bunny sprite set by Obj stays.
			Build.Animator(b.gameObject, null, Clips(10, "walk", 16, "walk_left", 16, "stopper", 120, "driller", 8, "digger", 20,
				"rocketeer", 8, "builder", 36, "bbuilder", 36, "miner", 16, "parachute", 8,
				"demolition", 16, "edgejump_left", 10, "edgejump_right", 10, "turn", 20, "turn_left", 20,
				"jumplanding_left", 10, "jumplanding_right", 10, "goin", 10));
			GameObject puff = Part(b, "puff", "puff_0", 0, 10).gameObject;
			Build.Animator(puff, Build.Clip("puff", 8, 20, false));
			b.puff = puff.AddComponent<ObjectB>();
			// Two-digit counter 6 right of and 45 above the bunny, built inactive.
			b.num_brickcnt = Build.Digits(Build.Inactive(Build.Make("num_brickcnt", b.gameObject, 6, 45)), 2, 12);
			b.mark_stop_arrow = Part(b, "mark_stop_arrow", "mark_stop_arrow", 0, 45).gameObject;
			b.mark_parachute = Build.Inactive(Part(b, "mark_parachute", "mark_parachute", 0, 45).gameObject);
			b.lightning = Part(b, "lightning", "lightning", 0, 60);
			b.lightning_cloud1 = Part(b, "lightning_cloud1", "lightning_cloud", 0, 100);
			b.lightning_cloud2 = Part(b, "lightning_cloud2", "lightning_cloud", 0, 100);
			b.lightning_cloud3 = Part(b, "lightning_cloud3", "lightning_cloud", 0, 110);
			// The lightning and its three clouds are built active and then switched off together.
			foreach (tk2dSprite s in new[] { b.lightning, b.lightning_cloud1, b.lightning_cloud2, b.lightning_cloud3 }) Build.Inactive(s.gameObject);
			b.ash = Build.Inactive(Part(b, "ash", "ash").gameObject);
			b.dust_spade = new GameObject[4];
			// dust_spade1 to dust_spade4 fill slots 0 to 3; every dust emitter sits 20 below the
			// bunny.
			for (int i = 0; i < 4; i++) b.dust_spade[i] = Dust(b, "dust_spade" + (i + 1));
			b.dust_pick = Dust(b, "dust_pick");
			b.dust_drill = Dust(b, "dust_drill");
			GameObject ring = Build.Inactive(Build.Make("ring", b.gameObject));
			// The ring uses a SpriteRenderer rather than a tk2dSprite; RingAnm gets a start scale
			// of 0.5 and an end scale of 1.5.
			ring.AddComponent<SpriteRenderer>().sprite = new Sprite("ring");
			RingAnm ra = ring.AddComponent<RingAnm>();
			ra.scl_start = 0.5f;
			ra.scl_end = 1.5f;
			b.prefab_brick_orange = MakeBrick(Brick.BRICK_ORANGE, "brick_orange");
			b.prefab_brick_green = MakeBrick(Brick.BRICK_GREEN, "brick_green");
			Bomb bomb = Obj<Bomb>("bomb", null, true);
			// bomb_roll is the default clip (20 frames at 10 fps, two seconds) and plays
			// automatically; bomb_explosion runs at 20 fps.
			Build.Animator(bomb.gameObject, Build.Clip("bomb_roll", 20, 10, false), Build.Clip("bomb_explosion", 10, 20, false));
			// The blast starts inactive and carries an Autodestroy with timer 1.
			Build.Inactive(Part(bomb, "blast", "bomb_blast").gameObject).AddComponent<Autodestroy>().timer = 1;
			b.prefab_bomb = P(bomb);
			return P(b);
		}

		/// <summary>Bunny clips from (name, frames) pairs; the first ones loop, the rest play once.
		/// The builders' frames 18..35 carry the bunny about one brick (26) along.</summary>
		static tk2dSpriteAnimationClip[] Clips(int loops, params object[] nameFrames)
		{
			// Integer division drops a trailing name that has no frame count; each count must be a
			// boxed int, or the cast throws.
			tk2dSpriteAnimationClip[] c = new tk2dSpriteAnimationClip[nameFrames.Length / 2];
			for (int i = 0; i < c.Length; i++) c[i] = Build.Clip("bunny_" + nameFrames[2 * i], (int)nameFrames[2 * i + 1], 20, i < loops);
			return c;
		}

		static GameObject MakeBrick(int type, string name)
		{
			Brick br = Obj<Brick>(name, name);
			br.type = type;
			return P(br);
		}

		static GameObject Ice(string name, string sprite)
		{
			// Trap and bridge share Obj_icebridge and the iceFloorTrap clip, differing only in
			// name and sprite.
			Obj_icebridge ice = Obj<Obj_icebridge>(name, sprite, true);
			Build.Animator(ice.gameObject, null, Build.Clip("iceFloorTrap", 8, 20, false));
			return P(ice);
		}

		static GameObject Car(string name, bool front)
		{
			Obj_passanger car = Obj<Obj_passanger>("Obj_" + name, name + "_0");
			Strip(car.gameObject, name);
			Build.Audio(car.gameObject, car.snd_lift).loop = true;
			car.front = front;
			// Only the front car gets a gear icon.
			if (front) car.icon_gear = Part(car, "icon_gear", "icon_gear", 0, 30);
			return P(car);
		}

		/// <summary>A switch: gear, and the right button (collider, aligned to the GUI camera's top
		/// edge: right side stacked down for horizontal movers, left side stacked across for the
		/// lift) with the left button as its child beside it (above it for the lift).</summary>
		static GameObject Switch<T>(string name, Camera gui, bool lift, Action<T, tk2dSprite, tk2dSprite, tk2dSprite> wire) where T : ObjectB
		{
			T s = Obj<T>(name, "switch");
			// Horizontal switches use right and left arrows; the lift uses down and up.
			tk2dSprite right = Part(s, "right", lift ? "btn_switch_down" : "btn_switch_right", 0, 40);
			Build.Collider(right.gameObject, 1.5f, 1.5f);
			AspectRatioObject a = right.gameObject.AddComponent<AspectRatioObject>();
			a.align_camera = gui;
			a.horizontal_align = lift ? AspectRatioObject.ALIGNS_H.LEFT : AspectRatioObject.ALIGNS_H.RIGHT;
			a.vertical_align = AspectRatioObject.ALIGNS_V.TOP;
			a.offsetH = 1.5f;
			// Horizontal offset 1.5 from the side edge; vertical offset 3.5 for horizontal
			// switches and 4.5 for the lift.
			a.offsetV = lift ? 4.5f : 3.5f;
			// The left button is a child of right, 1.7 to its left (or 1.7 above it for the lift);
			// with 1.5-unit colliders this leaves a 0.2 gap.
			tk2dSprite left = Part(right, "left", lift ? "btn_switch_up" : "btn_switch_left", lift ? 0 : -1.7f, lift ? 1.7f : 0);
			Build.Collider(left.gameObject, 1.5f, 1.5f);
			// wire receives the gear, then left, then right, matching the callback's parameter
			// order.
			wire(s, Part(s, "gear", "switch_gear"), left, right);
			return P(s);
		}

		/// <summary>A component on a new object with a sprite (none when null), an AudioSource if
		/// asked, and a silent clip in each of its AudioClip fields.</summary>
		static T Obj<T>(string name, string sprite, bool audio = false) where T : Component
		{
			GameObject go = Build.Make(name);
			if (sprite != null) Build.Sprite(go, sprite);
			T c = go.AddComponent<T>();
			if (audio) Build.Audio(go);
			// GetFields without flags returns public fields only; each AudioClip field gets a new
			// clip named after the field, replacing what AddComponent left.
			foreach (FieldInfo f in typeof(T).GetFields())
				if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Build.Sound(f.Name));
			return c;
		}

		static GameObject P(Component c) { return Build.Prefab(c.gameObject); }

		static tk2dSprite Part(Component parent, string name, string sprite, float x = 0, float y = 0)
		{
			return Build.Sprite(Build.Make(name, parent.gameObject, x, y), sprite);
		}

		/// <summary>A four-frame strip whose frame the code picks (SetFrame needs a current clip,
		/// and fps 0 keeps it from running on).</summary>
		static GameObject Strip(GameObject go, string clip)
		{
			// If go has no sprite yet, Animator adds one showing clip + "_0" before the fps-0
			// looping clip becomes the default.
			Build.Animator(go, Build.Clip(clip, 4, 0));
			return go;
		}

		static GameObject Dust(Component parent, string name)
		{
			GameObject go = Build.Make(name, parent.gameObject, 0, -20);
			go.AddComponent<ParticleSystem>();
			return go;
		}

	}
}
