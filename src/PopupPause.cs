/*
 * Pause popup handlers. Both scene loads reset the time scale so the next scene does not start
 * frozen.
 */
using UnityEngine;

public class PopupPause : MonoBehaviour {
    void Continue() {
        gameObject.SetActive(false);
    }
    
    void Restart() {
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1;
    }
    
    void Exit() {
        Time.timeScale = 1;
        Application.LoadLevel(0);
    }
}
