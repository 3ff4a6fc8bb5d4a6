/*
 * Runs a hat-and-puff animation for the level's str object and holds the camera on it at first.
 * Awake registers the object as Level.instance.str. FixedUpdate advances a timer by lvl.sync/30
 * through three states: 0 grows the hat while a puff shows and a sound plays once, 1 (entered
 * through DropBunny) holds the hat, and 2 shrinks the hat away. Update renders the object at depth
 * 0 and moves the camera while camupdate is positive.
 */
using UnityEngine;

public class Obj_str : ObjectB {

    /// <summary>
    /// Starts at -3, so in state 0 the puff turns on once the timer passes 1.8 and the hat only
    /// gets a positive scale after 1.95; with lvl.sync at 1, each tick adds 1/30.
    /// </summary>
    private float timer = -3f;
    public AudioClip sfx_letsgo;
    public GameObject hat;
    public GameObject puff;
    private int state = 0;
    /// <summary>
    /// Counts up from 1 in state 0; once it passes 6 the sound plays and the value drops to 0,
    /// which fails the &gt;= 1 test, so the sound plays only once.
    /// </summary>
    private float letsgotimer;
    /// <summary>
    /// Seconds during which Update keeps moving the camera to this object.
    /// </summary>
    private float camupdate = 1f;
    private Level lvl;

    void Awake() {
        Setup();
        letsgotimer = 1f;
        lvl = Level.instance;
        Level.instance.str = this;
    }

    void Animate() {
        // While paused nothing advances and no transform is rewritten, so the hat and puff keep
        // their last values.
        if (lvl.pause) return;
        float er = lvl.sync / 30f;
        timer += er;

        Vector3 hatscale = Vector3.one;
        Vector3 puffscale = Vector3.one;
        Vector3 puffpos = Vector3.zero;
        switch (state) {
            case 0: {

                    if (timer > 1.8f) {
                        if (!puff.activeInHierarchy) {
                            puff.SetActive(true);
                        }
                    }

                    puffpos.y = 130;
                    puffpos.z = -1;

                    // The hat grows linearly from zero at timer 1.95 to the 1.05 cap at timer 3.0;
                    // for example, timer 2.5 gives 0.55.
                    hatscale.x = timer - 1.95f;
                    hatscale.y = timer - 1.95f;

                    puffscale.x = puffscale.y = 2.95f;
                    // The puff is shown at scale 2.95 until the timer passes 3.5, then hidden by a
                    // zero scale.
                    if (timer > 3.5f) puffscale = Vector3.zero;
                    if (hatscale.x > 1.05f) hatscale.x = 1.05f;
                    if (hatscale.y > 1.05f) hatscale.y = 1.05f;

                    if (letsgotimer >= 1) letsgotimer += er;
                    if (letsgotimer > 6f) {
                        puff.GetComponent<AudioSource>().PlayOneShot(sfx_letsgo);
                        letsgotimer = 0f;
                    }

                }
                break;
            case 1: {

                    puffpos.y = 0;
                    puffpos.z = 1;

                    // DropBunny sets the timer to 0, and the else branch adds a full 1 on top of
                    // er, so that branch, which restarts the puff animation, normally runs only on
                    // the first tick.
                    if (timer > 1f) {
                        hatscale.x = 1.05f;
                        hatscale.y = 1.05f;

                        puffscale.x = 1.5f;
                        puffscale.y = 1.25f;

                        // The puff hides after 2.5; past 30 the state moves to 2, the timer
                        // restarts and the puff animation plays again.
                        if (timer > 2.5f) {
                            puffscale = Vector3.zero;
                        }

                        if (timer > 30f) {
                            state = 2;
                            timer = 0f;

                            puffscale.x = puffscale.y = 2.95f;
                            puff.GetComponent<tk2dSpriteAnimator>().Play();
                            timer = 0f;

                            puffpos.y = 130;
                            puffpos.z = -1;
                        }

                    } else {
                        hatscale.x = 1.05f;
                        hatscale.y = 1.05f;

                        puffpos.y = 0;
                        puffpos.z = 2;

                        puffscale.x = 1.5f;
                        puffscale.y = 1.25f;

                        puff.GetComponent<tk2dSpriteAnimator>().Play();

                        ++timer;
                    }

                }
                break;
            case 2: {

                    puffscale.x = puffscale.y = 2.95f;
                    puffpos.y = 130;
                    puffpos.z = -2;

                    hatscale.x = 1.05f;
                    hatscale.y = 1.05f;

                    // After 0.7 the hat scale becomes 1.05 - timer, so it drops from 1.05 to about
                    // 0.35 at that moment and reaches 0 at 1.05; the puff hides after 1.4.
                    if (timer > 0.7f) {
                        hatscale.x = 1.05f - timer;
                        hatscale.y = 1.05f - timer;
                    }

                    if (timer > 1.4f) {
                        puffscale = Vector3.zero;
                    }

                }
                break;
        }

        // This clamp keeps the hat scale non-negative, which state 0 needs before timer 1.95 and
        // state 2 needs after timer 1.05.
        if (hatscale.x < 0f) hatscale.x = 0f;
        if (hatscale.y < 0f) hatscale.y = 0f;

        hat.transform.localScale = hatscale;
        puff.transform.localScale = puffscale;
        puff.transform.localPosition = puffpos;
    }

    /// <summary>
    /// The animation steps in FixedUpdate, scaled by lvl.sync, not once per rendered frame.
    /// </summary>
    void FixedUpdate() {
        Animate();
    }

    void Update() {
        // Depth is forced to 0 every frame before rendering.
        pos.z = 0f;
        Render();

        if (camupdate > 0f) {
            // When time is slowed or stopped, unscaled time is used so that the camera follow
            // still ends after about one real second; with timeScale 0, deltaTime would never
            // count it down.
            if (Time.timeScale < 1f) {
                camupdate -= Time.unscaledDeltaTime;
            } else {
                camupdate -= Time.deltaTime;
            }
            var pos2 = transform.position;
            // The camera goes half its orthographic size below the object and keeps its own z; for
            // example, size 300 puts it 150 units lower.
            pos2.y -= Level.instance.cam.orthographicSize / 2f;
            pos2.z = Level.instance.cam.transform.position.z;
            Level.instance.cam.transform.position = pos2;
        }
    }

    /// <summary>
    /// Enters state 1 with the timer at 0; calling it again restarts state 1, even from state 2.
    /// </summary>
    public void DropBunny() {
        timer = 0f;
        state = 1;
    }

}
