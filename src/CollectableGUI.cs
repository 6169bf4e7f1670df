/*
 * Colors three child images as collectables are picked up, driven by two named events registered
 * in Awake.
 */
using UnityEngine;

public class CollectableGUI : MonoBehaviour {
    int index = 0;

    void Awake() {
        EventManager.StartListening("updateCollectable",IncrementCollectable);
        EventManager.StartListening("resetCollectable", ResetCollectable);
    }

    void IncrementCollectable() {
        // index counts pickups in this round; each event colors the next child and advances it.
        transform.GetChild(index++).GetComponent<UnityEngine.UI.Image>().color = ColorManager.Instance.GetColor("lock3");
    }

    void ResetCollectable() {
        for(int i = 0;i < 3;i++) {
            transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = ColorManager.Instance.GetColor("unlocked");
        }
        // Reset to zero so the next pickup colors child 0 again.
        index = 0;
    }
}
