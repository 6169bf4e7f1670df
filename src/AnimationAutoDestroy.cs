/*
 * Destroys its object after the current base-layer animation state's length plus delay seconds.
 */
using UnityEngine;

public class AnimationAutoDestroy : MonoBehaviour {
    public float delay;

    // Use this for initialization
    void Start () {
        Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
    }
}
