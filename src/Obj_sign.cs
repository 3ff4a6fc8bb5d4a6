/*
 * Places a sign sprite for a level object. Create maps the info string to one of seventeen sign
 * ids, sets the sprite for that id and renders. An unrecognised string leaves the id at -1, which
 * matches no case, so the sprite is left as it was while depth and Render still apply.
 */
using UnityEngine;

public class Obj_sign : ObjectB {
	/// <summary>
	/// Sign ids run from 0 to 16, and each is reached only from the info string spelled exactly
	/// like its constant name.
	/// </summary>
	private const int SIGN_ARROWDIAGDOWN = 0;
	private const int SIGN_ARROWDIAGUP = 1;
	private const int SIGN_ARROWDOWN = 2;
	private const int SIGN_ARROWSIDE = 3;
	private const int SIGN_ARROWUP = 4;
	private const int SIGN_BBUILDER = 5;
	private const int SIGN_BOMB = 6;
	private const int SIGN_BUILDER = 7;
	private const int SIGN_BUNNY = 8;
	private const int SIGN_DRILL = 9;
	private const int SIGN_PARACHUTE = 10;
	private const int SIGN_PICK = 11;
	private const int SIGN_ROCKET = 12;
	private const int SIGN_SKULL = 13;
	private const int SIGN_SPADE = 14;
	private const int SIGN_STOPPER = 15;
	private const int SIGN_ARROWSIDE_LEFT = 16;
	
    void Awake() {
        Setup();
    }

    public override void Create(float x, float y, string info, int num, int num2, float num3) {
        // Stays -1 when info matches none of the names, including when info is null, so the switch
        // below takes no case.
        int infoId = -1;

        // These tests are independent with no else; because the names are all distinct, at most
        // one can match, so their order does not matter.
        if (info == "SIGN_ARROWDIAGDOWN") infoId = SIGN_ARROWDIAGDOWN;
        if (info == "SIGN_ARROWDIAGUP") infoId = SIGN_ARROWDIAGUP;
        if (info == "SIGN_ARROWDOWN") infoId = SIGN_ARROWDOWN;
        if (info == "SIGN_ARROWSIDE") infoId = SIGN_ARROWSIDE;
        if (info == "SIGN_ARROWUP") infoId = SIGN_ARROWUP;
        if (info == "SIGN_BBUILDER") infoId = SIGN_BBUILDER;
        if (info == "SIGN_BOMB") infoId = SIGN_BOMB;
        if (info == "SIGN_BUILDER") infoId = SIGN_BUILDER;
        if (info == "SIGN_BUNNY") infoId = SIGN_BUNNY;
        if (info == "SIGN_DRILL") infoId = SIGN_DRILL;
        if (info == "SIGN_PARACHUTE") infoId = SIGN_PARACHUTE;
        if (info == "SIGN_PICK") infoId = SIGN_PICK;
        if (info == "SIGN_ROCKET") infoId = SIGN_ROCKET;
        if (info == "SIGN_SKULL") infoId = SIGN_SKULL;
        if (info == "SIGN_SPADE") infoId = SIGN_SPADE;
        if (info == "SIGN_STOPPER") infoId = SIGN_STOPPER;
        if (info == "SIGN_ARROWSIDE_LEFT") infoId = SIGN_ARROWSIDE_LEFT;

        // Depth is set for every sign, including unmatched ones.
        pos.z = 79.91f;
		// sca holds spr.scale with x negated, and it is written back only in the
		// SIGN_ARROWSIDE_LEFT case.
		var sca = spr.scale;
		sca.x = -sca.x;
        switch (infoId) {
            case SIGN_ARROWDIAGDOWN:
                spr.SetSprite("sign_arrowdiagdown_s");
                break;
            case SIGN_ARROWDIAGUP:
                spr.SetSprite("sign_arrowdiagup_s");
                break;
            case SIGN_ARROWDOWN:
                spr.SetSprite("sign_arrowdown_s");
                break;
            // The left arrow reuses the side-arrow sprite and is mirrored horizontally by the
            // negative x scale.
            case SIGN_ARROWSIDE_LEFT:
                spr.scale = sca;
                spr.SetSprite("sign_arrowside_s");
                break;
            case SIGN_ARROWSIDE:
                spr.SetSprite("sign_arrowside_s");
                break;
            case SIGN_ARROWUP:
                spr.SetSprite("sign_arrowup_s");
                break;
            case SIGN_BBUILDER:
                spr.SetSprite("sign_bbuilder_s");
                break;
            case SIGN_BOMB:
                spr.SetSprite("sign_bomb_s");
                break;
            case SIGN_BUILDER:
                spr.SetSprite("sign_builder_s");
                break;
            case SIGN_BUNNY:
                spr.SetSprite("sign_bunny_s");
                break;
            case SIGN_DRILL:
                spr.SetSprite("sign_drill_s");
                break;
            case SIGN_PARACHUTE:
                spr.SetSprite("sign_parachute_s");
                break;
            case SIGN_PICK:
                spr.SetSprite("sign_pick_s");
                break;
            case SIGN_ROCKET:
                spr.SetSprite("sign_rocket_s");
                break;
            case SIGN_SKULL:
                spr.SetSprite("sign_skull_s");
                break;
            case SIGN_SPADE:
                spr.SetSprite("sign_spade_s");
                break;
            case SIGN_STOPPER:
                spr.SetSprite("sign_stopper_s");
                break;
        }

        // Render runs for every info value, even when no sprite was chosen.
        Render();
    }
}
