/*
 * Builds the grid's start marker. Generate spawns a transform, attaches this component, configures
 * it and parents it under the grid manager. Setup records the grid's start position, moves the
 * marker forward to z = −1, colors it, and gives it a collider with a collision handler. On Start,
 * and whenever Bounce is called, it pops in with a two-stage bouncing scale animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StartObject : AnchorObject {
    public override void SetUpNodeObject() {
        gameObject.tag = "StartObject";
        gameObject.name = gameObject.tag;
        transform.localScale = Vector3.one / 5;
        // Recorded before the z change, so the grid keeps the spawn position's original depth.
        GridManager.GetInstance().GetGridObject().startPosition = transform.position;
        var position = transform.position;
        position.z = -1f;
        transform.position = position;
        gameObject.GetComponent<MeshRenderer>().material.color = new Color(70f / 255f, 137f / 255f, .4f, 1);
        gameObject.AddComponent<RectCollidable>().SetSize(Vector3.one / 4f);
        // The collider added on the line above is fetched again here to hook the collision
        // handler.
        GetComponent<RectCollidable>().onCollidableEnter += OnCollidableEnter;
        nodeType = Consts.StartObject;
        gameObject.AddComponent<ColorSelector>().key = "start";
    }

    public static StartObject Generate(Transform toSpawn, Vector3 position) {
        var startTransform = Utilities.CreateAsTransform(toSpawn, position);
        var startObject = startTransform.gameObject.AddComponent<StartObject>();
        startObject.SetUpNodeObject();
        startTransform.SetParent(GridManager.GetInstance().transform);
        return startObject;
    }

    void Start() {
        StartCoroutine(BounceCoroutine());
    }

    public override NodeObject ToggleNode() {
        // Returns this same object and changes nothing.
        return this;
    }

    public void Bounce() {
        StartCoroutine(BounceCoroutine());
    }

    IEnumerator BounceCoroutine() {
        float elapsedTime = 0;
        float duration = 0.75f;
        // The current scale is the resting target. With 0.2 it bounces from 0 up to 0.6, then back
        // down to 0.2. A call during a running bounce takes the in-progress scale instead.
        Vector3 scale = transform.localScale;
        while(elapsedTime < duration) {
            transform.localScale = Tweening.TweenVector(elapsedTime, Vector3.zero, scale * 3, duration, Tween.BOUNCE, Ease.OUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        elapsedTime = 0;
        while(elapsedTime < duration) {
            transform.localScale = Tweening.TweenVector(elapsedTime, scale * 3, scale, duration, Tween.BOUNCE, Ease.OUT);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snaps to the exact rest scale, since the loop ends on a frame short of duration.
        transform.localScale = scale;
    }
}
