/*
 * Applies sortLayer to the renderer of this object and of every descendant, walking the hierarchy
 * recursively once at Start. Objects without a Renderer are passed over, but their children are
 * still visited.
 */
using UnityEngine;

public class ForceSortLayer : MonoBehaviour {
    public string sortLayer = "Default";
    // Use this for initialization
    void Start () {
        SetSortLayer(transform);
    }
    void SetSortLayer(Transform root) {
        if(root.GetComponent<Renderer>() != null) {
            root.GetComponent<Renderer>().sortingLayerName = sortLayer;
        }
        for(int i=0;i < root.childCount;++i){
            SetSortLayer(root.GetChild(i));
        }
    }
    
}
