/*
 * Loads a level from a tile-map XML resource, spawns its objects and bunnies, and then runs the
 * play loop through the single shared Level.instance. Start picks the level index, calls LoadXML
 * to fill the tile layers and object lists, derives the star limits from the collectibles, and
 * queues the bunnies at the start object. During play, Update turns touches into tool orders
 * through ClickTest and shows the end or failed popup. Other objects ask TestCollPixel for tile
 * and object collisions, call ExplodeBricks for blasts, and read or spend tool counts through the
 * gear_* fields. Awake must run before anything touches the lists or gear_color, because it
 * creates them.
 */
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour {
  public ParticleSystem[] effects;
  
  /// <summary>
  /// Timescale step factor: SetTimescales sets it to 0 when paused, 2 in fast forward and 1
  /// otherwise.
  /// </summary>
  [HideInInspector] public int speedup = 1;
  [HideInInspector] public float sync = 800f/960f;

  public GameObject popup_pause;
  public GameObject popup_end;
  public GameObject popup_failed;

  public BGMove bg;
  public Camera cam;
  [HideInInspector] public CameraControl camcontrol;
  public Transform hintholder;
  
  
  /// <summary>
  /// Level number: Start reconciles it with BunnyMania2.level_idx, and it picks the XML file and
  /// the level_gfx entry to show.
  /// </summary>
  public int level_idx;
  public int picked_radish;
  public int picked_carrot;
  public int picked_corn;
  public int picked_cauliflower;
  public int picked_salad;
  public int bunny_num;
  /// <summary>
  /// Star thresholds. LoadXML reads them from the star2 and star3 properties, but Start then
  /// overwrites both with values computed from the bunnies and vegetables.
  /// </summary>
  public int star2_limit;
  public int star3_limit;

  /// <summary>
  /// Remaining uses of each tool, read from the allow_* properties and spent through
  /// DecToolNumFromState.
  /// </summary>
  public int gear_drill;
  public int gear_spade;
  public int gear_pick;
  public int gear_builder;
  public int gear_bbuilder;
  public int gear_bomb;
  public int gear_rocket;
  public int gear_parachute;

  /// <summary>
  /// Set when the level's XML lists the matching allow_* property, whatever its count, including
  /// zero.
  /// </summary>
  public bool gear_drill_on;
  public bool gear_spade_on;
  public bool gear_pick_on;
  public bool gear_builder_on;
  public bool gear_bbuilder_on;
  public bool gear_bomb_on;
  public bool gear_rocket_on;
  public bool gear_parachute_on;


  /// <summary>
  /// One graphics object per level index; LoadXML activates only the entry at level_idx and hides
  /// the rest.
  /// </summary>
  public GameObject[] level_gfx;
  public GameObject prefab_Bunny;
  public GameObject prefab_Score;
  public GameObject prefab_Obj_start;
  public GameObject prefab_Obj_end;
  public GameObject prefab_Obj_powerup;
  public GameObject prefab_Obj_sign;
  public GameObject prefab_Obj_beehive;
  public GameObject prefab_Obj_deathfog;
  public GameObject prefab_Obj_swamptrap;
  public GameObject prefab_Obj_treeeye;
  public GameObject prefab_Obj_icetrap;
  public GameObject prefab_Obj_icebridge;
  public GameObject prefab_Obj_chairlift;
  public GameObject prefab_Obj_chairlift_wheel;
  public GameObject prefab_Obj_chairlift_switch;
  public GameObject prefab_Obj_lift;
  public GameObject prefab_Obj_lift_switch;
  public GameObject prefab_Obj_tram;
  public GameObject prefab_Obj_passanger;
  public GameObject prefab_Obj_passanger_front;
  public GameObject prefab_Obj_passanger_switch;
  public GameObject prefab_Obj_volume;
  public GameObject prefab_Obj_volume_small;
  public GameObject prefab_Obj_hint_arrow;
  public GameObject prefab_Obj_hint_builder;
  public GameObject prefab_Obj_hint_bbuilder;
  public GameObject prefab_Obj_hint_number;
  


  /// <summary>
  /// Created in Awake; these lists are filled by other objects, and the code here only reads them.
  /// </summary>
  [HideInInspector] public List<Bunny> bunnies;
  [HideInInspector] public List<Bunny> stoppers;
  
  [HideInInspector] public float custom_hud_x_offset;
  [HideInInspector] public float custom_hud_y_offset;

  [HideInInspector] public Obj_str str;
  [HideInInspector] public Obj_end end;
  
  [HideInInspector] public bool fast_forward;
  [HideInInspector] public bool pause;
  
  [HideInInspector] public float hint_maxnum;
  
  [HideInInspector] public int score;
  
  /// <summary>
  /// Last Level to run Awake; other objects reach the level through it.
  /// </summary>
  public static Level instance;
  /// <summary>
  /// Tile edge in level units: tile coordinates are level coordinates divided by this, and layer
  /// sizes are multiplied by it to get level_w and level_h.
  /// </summary>
  private const int BLOCKSIZE = 64;
  
  bool zoomin = false;
  bool zoomout = false;
  /// <summary>
  /// Returns the remaining count for the tool matching state s. Any other state returns 1, so those
  /// states always count as available.
  /// </summary>
  public int GetToolNumFromState(int s) {
    if (s == Bunny.BUNNY_DRILL) return gear_drill;
    if (s == Bunny.BUNNY_SPADE) return gear_spade;
    if (s == Bunny.BUNNY_PICK) return gear_pick;
    if (s == Bunny.BUNNY_BUILD) return gear_builder;
    if (s == Bunny.BUNNY_BRIDGE) return gear_bbuilder;
    if (s == Bunny.BUNNY_BOMB) return gear_bomb;
    if (s == Bunny.BUNNY_ROCKET) return gear_rocket;
    if (s == Bunny.BUNNY_PARACHUTE) return gear_parachute;
    return 1;
  }
  /// <summary>
  /// Spends one use of the tool matching state s and returns the count from before the decrement
  /// (post-decrement), so a result of 1 means the last use was just taken. Any other state changes
  /// nothing and returns 1.
  /// </summary>
  public int DecToolNumFromState(int s) {
    if (s == Bunny.BUNNY_DRILL) return gear_drill--;
    if (s == Bunny.BUNNY_SPADE) return gear_spade--;
    if (s == Bunny.BUNNY_PICK) return gear_pick--;
    if (s == Bunny.BUNNY_BUILD) return gear_builder--;
    if (s == Bunny.BUNNY_BRIDGE) return gear_bbuilder--;
    if (s == Bunny.BUNNY_BOMB) return gear_bomb--;
    if (s == Bunny.BUNNY_ROCKET) return gear_rocket--;
    if (s == Bunny.BUNNY_PARACHUTE) return gear_parachute--;
    return 1;
  }
  /// <summary>
  /// Presses pause on the toolbar only when the level is not already paused, so an open pause state
  /// is not toggled off. The popup is shown either way.
  /// </summary>
  void ShowPauseMenu() {
    if (!pause)
      HudToolbar.instance.PushPause();

    popup_pause.SetActive(true);
  }
  
  /// <summary>
  /// Only raises a flag; Update turns it into a zoom offset for one frame and then clears it, so
  /// the call has to repeat every frame to keep zooming.
  /// </summary>
  void ZoomIn() {
    zoomin = true;
  }
  void ZoomOut() {
    zoomout = true;
  }
  
  /// <summary>
  /// Filled as the level loads: objects gets every object made by AddObject; bricks and collobjs
  /// feed TestCollPixel; removables feeds ExplodeBricks; hints is moved under hintholder at the end
  /// of LoadXML.
  /// </summary>
  [HideInInspector] public List<ObjectB> objects;
  [HideInInspector] public List<Brick> bricks;
  [HideInInspector] public List<ObjectB> collobjs;
  [HideInInspector] public List<ObjectB> removables;
  [HideInInspector] public List<ObjectB> hints;

  
  /// <summary>
  /// Level size in level units (tile count × BLOCKSIZE), set at the end of LoadXML.
  /// </summary>
  public float level_w;
  public float level_h;

  /// <summary>
  /// Alpha shared by all gear colours, and also used as a channel value in several of them.
  /// </summary>
  private const float ga = 0.7f;

  void Awake() {

    // The lists are built here rather than in Start, so other objects can register themselves
    // before Start loads the level.
    instance = this;
    bunnies = new List<Bunny>();
    stoppers = new List<Bunny>();
    layers = new List<Map>();
    frontlayers = new List<Map>();
    rearlayers = new List<Map>();
    objects = new List<ObjectB>();
    bricks = new List<Brick>();
    collobjs = new List<ObjectB>();
    removables = new List<ObjectB>();
    hints = new List<ObjectB>();
    // Twelve fixed tool colours, each with alpha ga.
    gear_color = new Color[12];
    gear_color[0] = new Color(0.4f, 1f, 1f, ga);
    gear_color[1] = new Color(0.6f, 0.6f, 1f, ga);
    gear_color[2] = new Color(0.6f, 1f, 0.6f, ga);
    gear_color[3] = new Color(1f, 0.6f, 0.6f, ga);
    gear_color[4] = new Color(ga, ga, ga, ga);
    gear_color[5] = new Color(1f, 0.4f, 1f, ga);
    gear_color[6] = new Color(1f, 1f, 0.4f, ga);
    gear_color[7] = new Color(1f, ga, 0.4f, ga);
    gear_color[8] = new Color(ga, 0.1f, 0.1f, ga);
    gear_color[9] = new Color(0.1f, ga, 0.1f, ga);
    gear_color[10] = new Color(0.1f, 0.1f, ga, ga);
    gear_color[11] = new Color(0.3f, 0.3f, 0.3f, ga);
    // A world index of 0 means none has been chosen yet, so the index of the loaded scene is used
    // instead.
    if (BunnyMania2.world_idx == 0)
      BunnyMania2.world_idx = Application.loadedLevel;

  }
  /// <summary>
  /// Adds value to the score and spawns a floating ScoreMark at p. z is forced to 0 so the mark
  /// sits in the gameplay plane.
  /// </summary>
  public void AddScore(Vector3 p, int value, Color c) {
    score += value;
    p.z = 0f;
    GameObject s = Instantiate(prefab_Score, p, Quaternion.identity) as GameObject;
    ScoreMark sm = s.GetComponent<ScoreMark>();
    sm.Setup(c, value);
  }
  public void ShowHint(bool hint) {
    hintholder.gameObject.SetActive(hint);
  }
  
  /// <summary>
  /// Compares squared distances with radius², so no square root is needed: radius 64 gives 4096.
  /// Bricks strictly inside the circle are removed from the list and destroyed. Removables at
  /// distance ≤ radius are destroyed but stay in the list, and null entries are skipped.
  /// </summary>
  public void ExplodeBricks(float x, float y, float radius) {
    int brick_num = bricks.Count;
    float rad2 = radius * radius;
    for (int i = 0; i < brick_num; i++) {
      Brick br = bricks[i];
      float dist = (x - br.pos.x) * (x - br.pos.x) + (y - br.pos.y) * (y - br.pos.y);
      if (dist < rad2) {
        // Removing shifts the later bricks down one slot, so i and the count step back and the
        // brick that moved into this slot is still checked.
        bricks.Remove(br);
        Destroy(br.gameObject);
        i--;
        brick_num--;
      }
    }
    
    int rm_num = removables.Count;
    for (int i = 0; i < rm_num; i++) {
      if (removables[i] != null) {
        ObjectB rm = removables[i];
        float dist = (x - rm.pos.x) * (x - rm.pos.x) + (y - rm.pos.y) * (y - rm.pos.y);
        if (dist <= rad2) {
          Destroy(rm.gameObject);
        }
      }
    }
    
  }
  
  /// <summary>
  /// Returns a collision code for one level pixel, or CollisionB.COLL_EMPTY/0. When type has
  /// DIR_BRICK, bricks and then collision objects are tried first, and the first hit returns at
  /// once. After that come tiles: super-front layers return on their first hit, while general
  /// layers are OR-ed together. A tile hit is then filtered by col's sphere and capsule tests.
  /// </summary>
  public int TestCollPixel(int x, int y, int type) {
    int coll = CollisionB.COLL_EMPTY;

    if ((type & CollisionB.DIR_BRICK) > 0) {
      //Bricks test
       int bricknum = bricks.Count;
      for (int i = 0; i < bricknum; i++) {
        Brick br = bricks[i];
        // Brick boxes are inclusive, with the top edge moved down 3 and the bottom edge down 4
        // from pos and pos2.
        if (x >= br.pos.x && y >= br.pos.y + 3 && x <= br.pos2.x && y <= br.pos2.y + 4) {
          return CollisionB.COLL_OBJ;
        }
      }
      
      //Collision object test
      int collnum = collobjs.Count;
      for (int i = 0; i < collnum; i++) {
        ObjectB ob = collobjs[i];
        coll = ob.CollTest(x, y);
        if (coll > 0) {
          return coll;
        }
      }
    }
    // Splits the pixel into a tile and an offset inside it. Example: x=130, y=70 gives tile (2,1)
    // and offset (2,6).
    int curx, cury;
    int pix_x, pix_y;
    curx = x / BLOCKSIZE;
    cury = y / BLOCKSIZE;
    pix_x = x - curx * BLOCKSIZE;
    pix_y = y - cury * BLOCKSIZE;
    
    // Bounds come from layers[0], and every layer is indexed with its width, so all layers have to
    // share its size.
    if (curx < 0 || cury < 0 || curx >=layers[0].w || cury >=layers[0].h)
      return 0;
    
    int idx = curx + cury * layers[0].w;
    
    int front_layersnum = frontlayers.Count;
    int collider_layersnum = layers.Count;
    
    //Super-front layers test
    for (int i = 0; i < front_layersnum; i++) {
      // Tile value 0 means empty. Any other value v refers to collision sprite v-1.
      int spr = frontlayers[i].data[idx];
      if (spr > 0) {
        coll |= CollisionB.getPixel(spr - 1, pix_x, pix_y);
        if (coll > 0)
          return coll;
      }
    }
    
    //General layers test
    for (int i = 0; i < collider_layersnum; i++) {
      int spr = layers[i].data[idx];
      if (spr > 0) {
        coll |= CollisionB.getPixel(spr - 1, pix_x, pix_y);
      }
    }
    
    if (coll > 0) {
      
      
      // When the pixel lies in col's sphere or capsule, the tile hit counts only if the caller
      // asked for DIR_OBJECT; otherwise it is reported as empty.
      if (col.testSphere(x, y)) {
        if ((type & CollisionB.DIR_OBJECT ) > 0)
          return coll;
        else 
          return 0;
      }
      if (col.testCapsule(x, y)) {
        if ((type & CollisionB.DIR_OBJECT ) > 0)
          return coll;
        else 
          return 0;
      }
      
      return coll;
    }
    
    
    
    return coll;
  }
  [HideInInspector] public Color[] gear_color;
  
  
  bool loaded = false;
  float spawntimer = 0f;
  
  /// <summary>
  /// Instantiates the prefab, sets pos before Create, renders it and registers it in objects. The
  /// info and num arguments are passed through to Create, and their meaning depends on the object
  /// type.
  /// </summary>
  private ObjectB AddObject(GameObject prefab, Vector3 pos, string info = "", int num = 0, int num2 = 0, float num3 = 0f) {
   
    GameObject g = Instantiate(prefab) as GameObject;
    
    ObjectB ob = g.GetComponent<ObjectB>();
    
    ob.pos = pos;
    ob.Create(pos.x, pos.y, info, num, num2, num3);
    ob.Render();
    objects.Add(ob);
    
    return ob;
  }
  
  /// <summary>
  /// Same as the Vector3 overload, but pos is not set before Create; LoadXML uses it for volume
  /// objects.
  /// </summary>
  private ObjectB AddObject(GameObject prefab, float x, float y, string info = "", int num = 0, int num2 = 0, float num3 = 0f) {
   
    GameObject g = Instantiate(prefab) as GameObject;
    
    ObjectB ob = g.GetComponent<ObjectB>();
    ob.Create(x, y, info, num, num2, num3);
    ob.Render();
    objects.Add(ob);
    
    return ob;
  }

  public CollisionB col;
  /// <summary>
  /// Order matters here: the level index is settled first, then LoadXML builds the level, and only
  /// then can the star limits and bunnies use bunny_num, objects and str.
  /// </summary>
  void Start() {
    camcontrol = cam.GetComponent<CameraControl>();
  
    // BunnyMania2.level_idx of 0 means no level was chosen from outside, so the inspector value is
    // published; otherwise the chosen index replaces it.
    if (BunnyMania2.level_idx == 0)
      BunnyMania2.level_idx = level_idx;
    else
      level_idx = BunnyMania2.level_idx;
    SetTimescales();
    

    col = CollisionB.instance;
    
    // The scene name selects the folder: world1 loads levels/w1/lvlN. Any other scene name loads
    // nothing.
    if (Application.loadedLevelName == "world1")
      LoadXML("levels/w1/lvl" + level_idx);
    if (Application.loadedLevelName == "world2")
      LoadXML("levels/w2/lvl" + level_idx);
    if (Application.loadedLevelName == "world3")
      LoadXML("levels/w3/lvl" + level_idx);
    if (Application.loadedLevelName == "world4")
      LoadXML("levels/w4/lvl" + level_idx);
    
    if (Application.loadedLevelName == "world5")
      LoadXML("levels/w5/lvl" + level_idx);
    
    
    // Top score is 50 per bunny plus the score of each vegetable powerup. Example: 10 bunnies and
    // two vegetables worth 100 each give 700, so three stars need 700 and two stars need 525.
    int scoremax = (bunny_num * 50);
    for (int i = 0; i < objects.Count; i++) {
      Obj_powerup pw = objects[i].GetComponent<Obj_powerup>();
      if (pw != null) {
        if (pw.type == Obj_powerup.POWERUP_CARROT || 
            pw.type == Obj_powerup.POWERUP_CAULIFLOWER || 
            pw.type == Obj_powerup.POWERUP_CORN || 
            pw.type == Obj_powerup.POWERUP_RADISH || 
            pw.type == Obj_powerup.POWERUP_SALAD)
          scoremax += pw.score;
      }
    }
    star3_limit = scoremax;
    star2_limit = (int)(scoremax * .75f);
    for (int i = 0; i < bunny_num; i++) {
      // Every bunny is created at the start object's position, so str must be set by now. Each
      // bunny is moved 5 units to one side depending on b.left.
      ObjectB o = AddObject(prefab_Bunny, str.pos); 
      Bunny b = o.GetComponent<Bunny>();
      if (b.left) {
        b.pos.x += 5f;
      } else {
        b.pos.x -= 5f;
        
      }
      // Bunnies leave one after another: 340, 580, 820, and so on.
      b.starttimer = i * 240 + 340;
    }
    
    loaded = true;
    
    
  }
  
  /// <summary>
  /// Call this after changing pause or fast_forward. Pause freezes scaled time, fast forward runs
  /// at 10× and normal play at 1.3×.
  /// </summary>
  public void SetTimescales() {
    if (pause) {
      speedup = 0;
      Time.timeScale = 0f;
    } else if (fast_forward) {
      speedup = 2;
      Time.timeScale = 10f;
    } else {
      speedup = 1;
      Time.timeScale = 1.3f;
    }
  }
  
  /// <summary>
  /// Finds the bunny nearest the touch that may take the selected tool and orders it. Squared
  /// distance has to be under 6400, so within 80 units.
  /// </summary>
  void ClickTest() {
    Vector3 touch_pos = Control.touch;
    Vector3 pp = cam.ScreenToWorldPoint(touch_pos);
    // Level positions use the negated world y, so the touch point is flipped to match them.
    pp.y = -pp.y;
    int num = bunnies.Count;
    Bunny bt = null;
    float shortestDist = 6400f;
    int toolcode = HudToolbar.instance.toolcode;
    bool builder = toolcode == Bunny.BUNNY_BUILD;
    bool bbuilder = toolcode == Bunny.BUNNY_BRIDGE;
    for (int i = 0; i < num; i++) {
      Bunny b = bunnies[i];
      bool stopp = b.state == Bunny.BUNNY_STOP;
      bool bridg = b.state == Bunny.BUNNY_BUILD;
      bool check = !b.nocontrol;
      
      // Because of precedence this reads A || (B && !stopp). Bunnies in state BUNNY_GOIN or later
      // are always skipped. A bunny off the ground with v.y > 0 is skipped unless the tool is the
      // parachute, the bunny is building, or it is stopped.
      if (b.state >= Bunny.BUNNY_GOIN || (b.onground <= 0 && b.v.y > 0 && toolcode != Bunny.BUNNY_PARACHUTE && !bridg) && !stopp) check = false;
      if (toolcode == Bunny.BUNNY_DRILL) {
        if (b.state == Bunny.BUNNY_DRILL || b.state == Bunny.BUNNY_BUILD) check = false;
      }
      if (toolcode > Bunny.BUNNY_PARACHUTE || (toolcode == Bunny.BUNNY_PARACHUTE && b.haveParachute)) check = false;
      // The lightning tool, BUNNY_BURN, makes bunnies in states up to BUNNY_GOIN eligible, and
      // SetStatePick below is passed false for it.
      if (b.state <= Bunny.BUNNY_GOIN && toolcode == Bunny.BUNNY_BURN) check = true;
      
      if (check) {
        float dist = (pp.x - b.pos.x) * (pp.x - b.pos.x) + (pp.y - b.pos.y) * (pp.y - b.pos.y);
        // Dividing by 1000 makes a nearby building bunny, for the builder tool, or a stopped
        // bunny, for the bridge tool, beat closer bunnies. Example: 3000 becomes 3.
        if (builder && bridg  && dist < 6400f) dist/=1000f;
        if (bbuilder && stopp &&  dist < 6400f) dist/=1000f;  
        if (dist < shortestDist) {
          shortestDist = dist;
          bt = b;
        }
      }
    }
    if (bt != null) {
      bt.SetStatePick(toolcode, toolcode != Bunny.BUNNY_BURN);
    }
  }
  void Update () {
    // Nothing runs before loading finishes, without bunnies, or while a popup is open. The last
    // rule also stops the end check from firing again once its popup shows.
    if (!loaded || bunnies.Count <=0)  return;
    if (popup_end.activeInHierarchy || popup_failed.activeInHierarchy || popup_pause.activeInHierarchy) return;
    // A tap counts only on release, only outside camera move mode, and only on an object tagged
    // GameArea.
    if (Control.touch_rel && !camcontrol.movemode && Control.touching.tag == "GameArea") 
      ClickTest();
   
    
    // Unscaled time keeps the zoom speed the same when paused or in fast forward.
    if (zoomin)
      Control.zoom_offset = -1000.1f * Time.unscaledDeltaTime;
    if (zoomout)
      Control.zoom_offset = 1000.1f * Time.unscaledDeltaTime;
    
    zoomin = false;
    zoomout = false;
    
    int num = bunnies.Count;
    int beaten = 0;
    int dead = 0;
    
    // The level ends only once every bunny is either in BUNNY_DEAD or in BUNNY_IN_HOUSE.
    for (int i = 0; i < num; i++) {
      if (bunnies[i].state == Bunny.BUNNY_DEAD)
        dead++;
      if (bunnies[i].state == Bunny.BUNNY_IN_HOUSE)
        beaten++;
    }
    // This nested if shows a popup only once every bunny is counted. More dead than saved fails
    // the level, and a tie passes: 3 saved and 3 dead shows the end popup.
    if (beaten + dead == num)
    if (beaten < dead)
      popup_failed.SetActive(true);
    else
      popup_end.SetActive(true);
    
  }
  /// <summary>
  /// The idlock arrays on the switch types are cleared every physics step, so each lock lasts for
  /// at most one step.
  /// </summary>
  void FixedUpdate() {
    if (Obj_chairlift_switch.idlock != null)
      for (int i = 0; i < Obj_chairlift_switch.idlock.Length; i++)
        Obj_chairlift_switch.idlock[i] = false;
    
    if (Obj_lift_switch.idlock != null)
      for (int i = 0; i < Obj_lift_switch.idlock.Length; i++)
        Obj_lift_switch.idlock[i] = false;
    
    if (Obj_passanger_switch.idlock != null)
      for (int i = 0; i < Obj_passanger_switch.idlock.Length; i++)
        Obj_passanger_switch.idlock[i] = false;
    
    custom_hud_x_offset = 1.5f;
    custom_hud_y_offset = 2.5f + 1;
    
  }
  /// <summary>
  /// One tile layer: w×h tile values stored row by row, with 0 meaning empty. The flags decide
  /// which layer list LoadXML puts it in.
  /// </summary>
  class Map {
    public string name;
    public int w;
    public int h;
    public bool superfront;
    public bool superrear;
    public bool steel;
    public int[] data; 
  }
  List<Map> layers;
  List<Map> frontlayers;
  List<Map> rearlayers;
  
  /// <summary>
  /// Returns the attribute's text, or an empty string when the attribute is missing.
  /// </summary>
  string XMLgetStringAttrib(XmlNode n, string field) {
    if (n.Attributes[field] != null)
      return n.Attributes[field].Value;
    
    return string.Empty;
  }
  /// <summary>
  /// Returns 0 both when the attribute is missing and when it is not an integer, so the two cases
  /// can't be told apart.
  /// </summary>
  int XMLgetIntAttrib(XmlNode n, string field) {
    string t;
    if (n.Attributes[field] != null)
      t = n.Attributes[field].Value;
    else
      return 0;
    int p = 0;
    if (int.TryParse(t, out p))
      return p;
    return 0;
  }
  /// <summary>
  /// Returns the text of the first direct child with that local name, or an empty string when there
  /// is none.
  /// </summary>
  string XMLgetChildText(XmlNode inobj, string field) {
    foreach ( XmlNode childNode in inobj.ChildNodes ) {
      string nam = childNode.LocalName;
      if (nam.Equals(field)) {
        if (childNode.InnerText != null)
          return childNode.InnerText;
        return string.Empty;
      }
    }
    return string.Empty;
  }
  
  /// <summary>
  /// Searches properties/property children for the given name and returns its value attribute, or
  /// an empty string when it is not found.
  /// </summary>
  string GetObjPropertyS(XmlNode inobj, string propname) {
    foreach ( XmlNode childNode in inobj.ChildNodes ) {
      string nam = childNode.LocalName;
      if (nam.Equals("properties")) {
        foreach (XmlNode p in childNode.ChildNodes) {
          string n = p.LocalName;
          if (n.Equals("property")) {
            string name = XMLgetStringAttrib(p, "name");
            if (name.Equals(propname)) {
              return XMLgetStringAttrib(p,"value");
            }
          }  
        }
      }
    }
    return string.Empty;
  }
  /// <summary>
  /// Returns -1 when the property is missing, empty or not an integer. Callers treat values of 0 or
  /// less as unset.
  /// </summary>
  int GetObjProperty(XmlNode inobj, string propname) {
    string r = GetObjPropertyS(inobj, propname);
    if (r == string.Empty) return -1;
    int rv;
    if (int.TryParse(r, out rv))
      return rv;
    return -1;
    
  }
  /// <summary>
  /// Reads the level's XML text resource and walks the children of its root: properties set the
  /// counts, layer nodes become Maps, and objectgroup objects are spawned. Afterwards it sizes the
  /// graphics, background, hints and effects from the first general layer, so the file must contain
  /// one.
  /// </summary>
  void LoadXML(string path) {
    TextAsset xmlasset = (TextAsset)Resources.Load(path, typeof(TextAsset));
    XmlDocument doc = new XmlDocument();
    // With no resolver, external resources named in the XML are not fetched.
    doc.XmlResolver = null;
    doc.LoadXml(xmlasset.text);

    // The last top-level node is taken as the map root.
    XmlNode n = doc.LastChild;
    foreach ( XmlNode childNode in n.ChildNodes ) {
      string name = childNode.LocalName;
      if (name.Equals("properties")) {
        foreach (XmlNode p in childNode) {
          string s = p.LocalName;
          if (s.Equals("property")) {
            string tagname = XMLgetStringAttrib(p, "name");
            Debug.Log("tagname: " + tagname);
            if (tagname.Equals("bunny_num")) {
              bunny_num = XMLgetIntAttrib(p, "value");
            } else 
            if (tagname.Equals("star2")) {
              star2_limit = XMLgetIntAttrib(p, "value");
            } else 
            if (tagname.Equals("star3")) {
              star3_limit = XMLgetIntAttrib(p, "value");
            } else 
            if (tagname.Equals("allow_drill")) {
              gear_drill = XMLgetIntAttrib(p, "value");
            } else 
            if (tagname.Equals("allow_pick")) {
              gear_pick = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_spade")) {
              gear_spade = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_builder")) {
              gear_builder = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_bbuilder")) {
              gear_bbuilder = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_bomb")) {
              gear_bomb = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_rocket")) {
              gear_rocket = XMLgetIntAttrib(p, "value");
            } else
            if (tagname.Equals("allow_parachute")) {
              gear_parachute = XMLgetIntAttrib(p, "value");
            }
            // This second chain runs for the same allow_* tags and marks the tool as present, even
            // when its count is 0.
            if (tagname.Equals("allow_drill")) {
              gear_drill_on = true;
            } else 
            if (tagname.Equals("allow_pick")) {
              gear_pick_on = true;
            } else
            if (tagname.Equals("allow_spade")) {
              gear_spade_on = true;
            } else
            if (tagname.Equals("allow_builder")) {
              gear_builder_on = true;
            } else
            if (tagname.Equals("allow_bbuilder")) {
              gear_bbuilder_on = true;
            } else
            if (tagname.Equals("allow_bomb")) {
              gear_bomb_on = true;
            } else
            if (tagname.Equals("allow_rocket")) {
              gear_rocket_on = true;
            } else
            if (tagname.Equals("allow_parachute")) {
              gear_parachute_on = true;
            }
            
          }
        }
      }
      if (name.Equals("layer")) {
        int w = XMLgetIntAttrib(childNode, "width");
        int h = XMLgetIntAttrib(childNode, "height");
        string tagname = XMLgetStringAttrib(childNode, "name");
        
        bool superfront = GetObjPropertyS(childNode, "superfront").Equals("on");
        bool superrear = GetObjPropertyS(childNode, "superrear").Equals("on");
        bool steel = GetObjPropertyS(childNode, "steel").Equals("on");
        //Loading layer
        int[] data = new int[w * h];
        string dt = XMLgetChildText(childNode, "data");
        // The layer data is base64, with 4 little-endian bytes per tile. Bytes 05 00 00 00 give
        // tile value 5.
        byte[] array = System.Convert.FromBase64String(dt);
        for (int i = 0; i < w * h; i++) {
          data[i] = 0;
          for (int k = 0; k < 4; k++) {
            int dx = k * 8;
            data[i] += (array[k + i * 4] & 0xff) << dx;
          }
        }
        
        Map ml = new Map();
        ml.name = tagname;
        ml.data = data;
        ml.w = w;
        ml.h = h;
        ml.superfront = superfront;
        ml.superrear = superrear;
        ml.steel = steel;
        Debug.Log("Layer: " + ml.name + "  dim: " + ml.w + ", " + ml.h);
        // superrear wins if both flags are on. Only layers with neither flag go into layers, which
        // drives collision and the level size.
        if (ml.superrear) {
          rearlayers.Add(ml);
        }
        else if (ml.superfront) {
          frontlayers.Add(ml);
        } else {
          layers.Add(ml);
        }
        
      }
      if (name.Equals("objectgroup")) {
        foreach (XmlNode obj in childNode) {
          string o = obj.LocalName;
          if (o.Equals("object")) {
            int w = XMLgetIntAttrib(obj, "width");
            int h = XMLgetIntAttrib(obj, "height");
            int x = XMLgetIntAttrib(obj, "x");
            int y = XMLgetIntAttrib(obj, "y");
            
            string objname = XMLgetStringAttrib(obj, "name");
            string type = XMLgetStringAttrib(obj, "type");
            Debug.Log("OBJ_READED: " + objname + "/" + type);
            
            // Tiled-style object coordinates give the top-left corner. Adding half the size moves
            // x and y to the centre that the objects are placed at.
            x += w/2;
            y += h/2;
            
            // Half the width is passed to the beehive as its num argument.
            int dir = w/2;
            
            
            // Default count of 5, replaced only by a positive num property.
            int num = 5;
            int num0 = GetObjProperty(obj, "num");
            int start = GetObjProperty(obj, "start");
            int stop = GetObjProperty(obj, "stop");
            int direction = GetObjProperty(obj, "direction");
            bool flip = GetObjPropertyS(obj, "flip").Equals("on");
            bool half = GetObjPropertyS(obj, "half").Equals("on");
            string startpos = GetObjPropertyS(obj, "startpos");
            float fstartpos = 0f;
            // Parsed with the invariant culture, so "1.5" reads the same in every locale. A value
            // that is not a number makes float.Parse throw.
            if (startpos.Length > 0)
              fstartpos = float.Parse(startpos, System.Globalization.CultureInfo.InvariantCulture);
              
            if (num0 > 0) num = num0;
            
            Vector3 v = Vector3.zero;
            v.x = x;
            v.y = y;
              
           
            if (type.Equals("start")) {
                AddObject(prefab_Obj_start, v);
              continue;
            }
            if (type.Equals("end")) {
              AddObject(prefab_Obj_end, v);
              continue;
            }
            if (type.Equals("carrot")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CARROT");
              continue;
            }
            if (type.Equals("radish")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_RADISH");
              continue;
            }
            if (type.Equals("corn")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CORN");
              continue;
            }
            if (type.Equals("salad")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_SALAD");
              continue;
            }
            if (type.Equals("cauliflower")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CAULIFLOWER");
              continue;
            }
            
            if (type.Equals("crate_bbuilder")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_BBUILDER", num);
              continue;
            }
            if (type.Equals("crate_bomb")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_BOMB", num);
              continue;
            }
            if (type.Equals("crate_builder")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_BUILDER", num);
              continue;
            }
            if (type.Equals("crate_bunny")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_BUNNY", num);
              continue;
            }
            if (type.Equals("crate_drill")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_DRILL", num);
              continue;
            }
            if (type.Equals("crate_parachute")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_PARACHUTE", num);
              continue;
            }
            if (type.Equals("crate_pick")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_PICK", num);
              continue;
            }
            if (type.Equals("crate_rocket")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_ROCKET", num);
              continue;
            }
            if (type.Equals("crate_spade")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_SPADE", num);
              continue;
            }
            if (type.Equals("crate_stopper")) {
              AddObject(prefab_Obj_powerup, v, "POWERUP_CRATE_STOPPER", num);
              continue;
            }
            
            
            if (type.Equals("sign_arrowdiagdown")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWDIAGDOWN");
              continue;
            }
            
            
            
            
            
            if (type.Equals("sign_arrowdiagup")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWDIAGUP");
              continue;
            }
            if (type.Equals("sign_arrowdown")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWDOWN");
              continue;
            }
            if (type.Equals("sign_arrowside")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWSIDE");
              continue;
            }
            if (type.Equals("sign_arrowside_l")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWSIDE_LEFT");
              continue;
            }
            if (type.Equals("sign_arrowup")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ARROWUP");
              continue;
            }
            if (type.Equals("sign_bbuilder")) {
              AddObject(prefab_Obj_sign, v, "SIGN_BBUILDER");
              continue;
            }
            if (type.Equals("sign_bomb")) {
              AddObject(prefab_Obj_sign, v, "SIGN_BOMB");
              continue;
            }
            if (type.Equals("sign_builder")) {
              AddObject(prefab_Obj_sign, v, "SIGN_BUILDER");
              continue;
            }
            if (type.Equals("sign_bunny")) {
              AddObject(prefab_Obj_sign, v, "SIGN_BUNNY");
              continue;
            }
            if (type.Equals("sign_drill")) {
              AddObject(prefab_Obj_sign, v, "SIGN_DRILL");
              continue;
            }
            if (type.Equals("sign_parachute")) {
              AddObject(prefab_Obj_sign, v, "SIGN_PARACHUTE");
              continue;
            }
            if (type.Equals("sign_pick")) {
              AddObject(prefab_Obj_sign, v, "SIGN_PICK");
              continue;
            }
            if (type.Equals("sign_rocket")) {
              AddObject(prefab_Obj_sign, v, "SIGN_ROCKET");
              continue;
            }
            if (type.Equals("sign_skull")) {
              AddObject(prefab_Obj_sign, v, "SIGN_SKULL");
              continue;
            }
            if (type.Equals("sign_spade")) {
              AddObject(prefab_Obj_sign, v, "SIGN_SPADE");
              continue;
            }
            
            if (type.Equals("sign_stopper")) {
              AddObject(prefab_Obj_sign, v, "SIGN_STOPPER");
              continue;
            }
          
          
          
          
          
          
            if (type.Equals("trap_beehive")) {
              AddObject(prefab_Obj_beehive, v, string.Empty, dir);
              continue;
            }
            
            if (type.Equals("trap_deathfog")) {
              AddObject(prefab_Obj_deathfog, v, string.Empty, w, h);
              continue;
            }
            if (type.Equals("trap_swamptrap")) {
              AddObject(prefab_Obj_swamptrap, v);
              continue;
            }
            if (type.Equals("treeeye1")) {
              AddObject(prefab_Obj_treeeye, v, string.Empty, 0);
              continue;
            }
            if (type.Equals("treeeye2")) {
              AddObject(prefab_Obj_treeeye, v, string.Empty, 1);
              continue;
            }
            if (type.Equals("treeeye3")) {
              AddObject(prefab_Obj_treeeye, v, string.Empty, 2);
              continue;
            }
            if (type.Equals("trap_icetrap")) {
              AddObject(prefab_Obj_icetrap, v);
              continue;
            }
            if (type.Equals("trap_icebridge")) {
              AddObject(prefab_Obj_icebridge, v);
              continue;
            }
            
            if (type.Equals("chairlift_switch")) {
              AddObject(prefab_Obj_chairlift_switch, v, string.Empty, num);
              continue;
            }
            if (type.Equals("chairlift_wheel_l")) {
              AddObject(prefab_Obj_chairlift_wheel, v, "left", num);
              continue;
            }
            if (type.Equals("chairlift_wheel")) {
              AddObject(prefab_Obj_chairlift_wheel, v, string.Empty, num);
              continue;
            }
            if (type.Equals("chairlift_l")) {
              AddObject(prefab_Obj_chairlift, v, "left", w, num, fstartpos);
              continue;
            }
            if (type.Equals("chairlift")) {
              AddObject(prefab_Obj_chairlift, v, string.Empty, w, num, fstartpos);
              continue;
            }
            if (type.Equals("hint_arrow")) {
              AddObject(prefab_Obj_hint_arrow, v, string.Empty + half, direction, num);
              continue;
            }
            if (type.Equals("hint_num")) {
              AddObject(prefab_Obj_hint_number, v, string.Empty, num, start, stop);
              continue;
            }
             if (type.Equals("hint_bbuilder")) {
              AddObject(prefab_Obj_hint_bbuilder, v, string.Empty, start, stop);
              continue;
            }
            if (type.Equals("hint_builder")) {
              AddObject(prefab_Obj_hint_builder, v, string.Empty + flip, start, stop);
              continue;
            }
            
            if (type.Equals("lift")) {
              AddObject(prefab_Obj_lift, v, string.Empty, h, num, fstartpos);
              continue;
            }
            if (type.Equals("lift_switch")) {
              AddObject(prefab_Obj_lift_switch, v, string.Empty, num);
              continue;
            }
            if (type.Equals("trap_tram")) {
              AddObject(prefab_Obj_tram, v, string.Empty, w, 0, fstartpos);
              continue;
            }
            // Spawns four objects 50 units apart, centred on the object: three passengers and one
            // front piece. Each gets the width minus 200.
            if (type.Equals("passanger")) {
              Vector3 vp = v;
              vp.x = v.x - 75f;
              AddObject(prefab_Obj_passanger, vp, string.Empty, w - 200, num, fstartpos);
              vp.x = v.x - 25f;
              AddObject(prefab_Obj_passanger, vp, string.Empty, w - 200, num, fstartpos);
              vp.x = v.x + 25f;
              AddObject(prefab_Obj_passanger, vp, string.Empty, w - 200, num, fstartpos);
              vp.x = v.x + 75f;
              AddObject(prefab_Obj_passanger_front, vp, string.Empty, w - 200, num, fstartpos);
              continue;
            }
            if (type.Equals("passanger_switch")) {
              AddObject(prefab_Obj_passanger_switch, v, string.Empty, num);
              continue;
            }
            if (type.Equals("volume")) {
              // x and y are already centred, so these pass the right edge, the top edge, and the
              // bottom edge as num.
              AddObject(prefab_Obj_volume, x + w /2, y - h/2, null, y + h/2, 0);
              continue;
            }
            if (type.Equals("volume_small")) {
              AddObject(prefab_Obj_volume_small, x + w /2, y - h/2, null, y + h/2, 0);
              continue;
            }
            
          }
        }
      }
      
    }
    Vector3 vv = Vector3.zero;
    
    vv.z = 80f;
    // Places the level graphics so they span the tile rows in the negated-y layout. Example: 20
    // rows give y = -1216.
    vv.y = -layers[0].h * BLOCKSIZE + BLOCKSIZE;
    for (int i = 0; i < level_gfx.Length; ++i) {
      level_gfx[i].SetActive((i == level_idx)); 
    }
    level_gfx[level_idx].transform.position = vv;
    
    level_w = layers[0].w * BLOCKSIZE;
    level_h = layers[0].h * BLOCKSIZE;
    HudToolbar.instance.Setup();
    bg.Setup(layers[0].w, layers[0].h);
    
    // Everything in hints is put under hintholder and starts hidden; ShowHint toggles it later.
    for (int i = 0; i < hints.Count; i++) {
      hints[i].transform.parent = hintholder;
    }
    hintholder.gameObject.SetActive(false);
    
    
    Vector3 tmpscale = Vector3.zero;
    Vector3 temppos = Vector3.zero;
    // Stretches each particle system over the level. Its x scale becomes a fraction of level_w,
    // centred at half that width. Its y scale is a fraction of level_h, unless localScale.z is 0,
    // in which case y becomes 1. Example: level_w 1280 and x scale 0.5 give width 640, placed at x
    // 320.
    if (effects != null) {
      for (int i = 0; i < effects.Length; ++i) {
        float propy = effects[i].transform.localScale.y;
        if (effects[i].transform.localScale.z == 0)
          propy = 0;
        
        temppos.x = level_w * effects[i].transform.localScale.x / 2;
        temppos.y = -level_h * propy / 2  + effects[i].transform.position.y;
        temppos.z = effects[i].transform.position.z;
        tmpscale.x = level_w * effects[i].transform.localScale.x;
        tmpscale.y = level_h * propy;
        if (tmpscale.y == 0)
          tmpscale.y = 1;
        effects[i].transform.localScale = tmpscale;
        effects[i].transform.position = temppos;
        effects[i].Play();
      }
    }
  }
}
