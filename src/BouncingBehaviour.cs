/*
 * Moves the object, in edit mode too, back and forth between its parent's origin and direction
 * times distance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class BouncingBehaviour : MonoBehaviour {
    public float distance;
    [Tooltip("If frequency is one then it will repeat every 1.57s")]
    public float frequency;
    public float offset;
    public Vector3 direction;
    public Tween tween;
    public Ease ease;

    void Update() {
        // |sin| runs 0 to 1 and is passed as time with duration 1, so the object sits at the
        // origin when the sine is 0 and at the far point at ±1.
        transform.localPosition = Tweening.TweenVector(Mathf.Abs(Mathf.Sin((Time.time + offset) * frequency)), Vector3.zero, direction * distance, 1, tween, ease);
    }

    void OnValidate() {
        // Kept at unit length so distance alone sets how far it travels.
        direction = direction.normalized;
    }
}
