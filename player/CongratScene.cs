/*
 * Assembles the congratulations scene from the Build helpers: settings, a small camera (half
 * height 5), a title text registered with the text manager, looping music, five launching stars,
 * and a button that sends LoadTheMenu to the LoadMenu object.
 */
using UnityEngine;
using Parts = Player.Build;

namespace Player
{
	/// <summary>Scene 5, congrat: flying stars that launch and burst, and a button back to the menu.</summary>
	public static class CongratScene
	{
		public static void Build()
		{
			Parts.Settings();
			Parts.MainCamera(null, 0, 0, 5);
			GameObject title = Parts.Make("Title");
			Parts.Text(title, "txt_congrat", "@congratulations", 0, 3.5f);
			Parts.Texts(title);
			Parts.Music(Parts.Sound("music_congrat"));
			// Stars start at x -3, -1.5, 0, 1.5 and 3, with delays of 0.5, 1.2, 1.9, 2.6 and 3.3.
			for (int i = 0; i < 5; i++)
			{
				GameObject star = Parts.Make("FlyStar" + i, null, -3 + i * 1.5f, -4);
				Parts.Sprite(star, "congrat_star");
				star.AddComponent<TrailRenderer>();
				Parts.Audio(star, Parts.Sound("snd_star_launch"));
				Parts.Make("burst", star).AddComponent<ParticleSystem>();
				FlyStar f = star.AddComponent<FlyStar>();
				f.delay = 0.5f + i * 0.7f;
				f.xmod = 1;
				f.ymod = 0.5f;
				f.launch_spd = 4;
			}
			GameObject menu = Parts.Make("LoadMenu");
			menu.AddComponent<LoadMenu>();
			Parts.Button(menu, "menu", menu, "LoadTheMenu", "", 0, -4.2f, 2, 0.6f);
		}
	}
}
