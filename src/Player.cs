/*
 * Drives a player rectangle that grows from a fixed anchor corner: transform.position is the
 * anchor, and transform.localScale, which may be negative on either axis, reaches to the opposite
 * corner that Pivot returns. Move turns input into a scale step for each axis and passes each step
 * through CheckCollision against the shared Collidable list, so blockers, killers, bounce objects
 * and speed tiles can shorten the step, push it back or end the run. Move then updates the visible
 * mesh, the score label, the win timer and the danger colour. A death runs through GameOver, the
 * DieCoroutineStart coroutine, an optional revive prompt, and DieCoroutineEnd, which the end of
 * the death animation starts through the event manager. Start must run before any of these events
 * arrive, since it registers every listener and caches the material.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Advertisements;

public class Player : MonoBehaviour {

    public CountDown countDown;
    public PercentageManager percentageManager;
    public Transform renderItem;
    public Animator deathAnimator;
    public Animator reviveAnimator;
    public Text deathReason;
    /// <summary>
    /// Step added to the scale on each axis in the current Move call. These are fields because
    /// CheckCollision assigns them by name while also receiving one of them by ref.
    /// </summary>
    private Vector3 lastXScale = Vector3.zero;
    private Vector3 lastYScale = Vector3.zero;
    /// <summary>
    /// Factor for each axis that CheckCollision applies to the contact distance a blocker reports,
    /// so the step stops the rectangle at the blocker.
    /// </summary>
    public Vector2 minDistanceVector;
    /// <summary>
    /// AddAnchor only appends to this list, and ResetPlayer replaces it with a one-element list
    /// holding the start position; this class never reads it.
    /// </summary>
    private List<Vector2> anchors = new List<Vector2>();
    /// <summary>
    /// Divisor of the growth step, so a higher value means slower growth. ResetPlayer and
    /// ResetSpeed restore 20, and so does Move whenever no speed tile was entered.
    /// </summary>
    private float speed = 20;
    private bool movable = true;
    private bool dying;
    private bool resizing;
    private bool scalingCompleted;
    /// <summary>
    /// Count of deaths that each end within timeBetweenConsecutiveDeaths of the previous one;
    /// DieCoroutineEnd recalibrates the accelerometer once it passes 5.
    /// </summary>
    private int consecutiveDeaths;
    private int deathsInLevel;
    private Material playerMat;
    /// <summary>
    /// Seconds spent continuously near the end. Any positive value also stops
    /// CalculateProximityToKillerObject from setting the danger colour.
    /// </summary>
    private float timeInWinZone = 0;
    private float timeSinceLastDeath = 0;
    /// <summary>
    /// Ranges from 0 to 0.25: the clamped axis gap to the nearest active killer, minus 1. It starts
    /// at 0, so CloseToDying reads true until the first Move computes it.
    /// </summary>
    private float proximityToKiller = 0;
    /// <summary>
    /// Grace flag that Revive sets for two seconds, during which killers act as blockers. It is
    /// separate from the IMMORTALITY ability, which this class only consults for colouring.
    /// </summary>
    private bool immortal;

    public float Speed {
        get {
            return speed;
        }
        set {
            speed = value;
        }
    }

    public bool Movable {
        get {
            return movable;
        }
        set {
            movable = value;
        }
    }

    public bool Dying {
        get {
            return dying;
        }
    }

    /// <summary>
    /// True when the larger axis gap to the nearest killer is under 1.1 units; for example, a gap
    /// of (1.05, 0.4) gives a proximity of 0.05.
    /// </summary>
    public bool CloseToDying {
        get {
            return proximityToKiller < 0.1f;
        }
    }

    public float TimeInWinZone {
        get {
            return timeInWinZone;
        }
    }

    /// <summary>
    /// Average of the absolute axis values; for example, horizontal 0.6 and vertical -0.2 give 0.4.
    /// </summary>
    public float CurrentSpeed {
        get {
            return (Mathf.Abs(GetMovementAxis("Horizontal")) + Mathf.Abs(GetMovementAxis("Vertical"))) / 2;
        }
    }

    /// <summary>
    /// Corner opposite the anchor. With position (3,4) and scale (-2,1.5) it is (1,5.5).
    /// </summary>
    public Vector3 Pivot {
        get {
            return transform.position + transform.localScale;
        }
    }

    public PercentageManager PercentageManager {
        get {
            return percentageManager;
        }
    }

    void Start() {
        Utilities.instance.CalibrateAccelerometer();

        // The material is read through .material, so every colour change below applies to this
        // renderer's own material instance.
        if (playerMat == null) {
            playerMat = renderItem.GetComponent<MeshRenderer>().material;
        }

        // Every listener is registered here. The finish event of the death animation is what
        // restarts the level, through DieCoroutineEnd.
        EventManager.StartListening("winning", ProximityToWin);
        EventManager.StartListening("win", OnWin);
        EventManager.StartListening("startGame", StartGame);
        EventManager.StartListening("onDeathAnimationFinish", () => {
            StartCoroutine(DieCoroutineEnd());
        });
        EventManager.StartListening("resetPlayer", ResetPlayer);
        EventManager.StartListening("revivePlayer", Revive);
    }

    void Update() {
        // Counts scaled frame time since DieCoroutineEnd last reset it.
        timeSinceLastDeath += Time.deltaTime;
    }

    /// <summary>
    /// Listener for the winning event. It feeds timeInWinZone into a one-second quadratic tween
    /// from the win colour (lock3 under the IMMORTALITY ability, black otherwise) toward the start
    /// colour. CheckWinCondition fires the event before adding the current frame's time, so the
    /// tween lags by one frame.
    /// </summary>
    public void ProximityToWin() {
        Color winColor = AbilityManager.SelectedAbility.Contains(Ability.IMMORTALITY) ? ColorManager.Instance.GetColor("lock3") : ColorManager.Instance.GetColor("black");
        playerMat.color = Tweening.TweenColor(timeInWinZone, winColor, ColorManager.Instance.GetColor("start"), 1f, Tween.QUADRATIC, Ease.OUT);
    }

    /// <summary>
    /// Colours the player by how close an active killer is. It samples unit steps along the two
    /// edges that meet at Pivot, plus Pivot itself, and asks the grid for nearby killer objects at
    /// each sample. It keeps the player point and killer pair with the smallest Euclidean distance.
    /// </summary>
    private void CalculateProximityToKillerObject() {
        // While the win timer runs, the win tween owns the colour, so nothing is sampled and
        // proximityToKiller keeps its last value.
        if (timeInWinZone > 0.0001) return;
        if (AbilityManager.SelectedAbility.Contains(Ability.IMMORTALITY)) {
            playerMat.color = ColorManager.Instance.GetColor("lock3");
            return;
        }
        Vector3 closestPlayerPoint = Vector3.zero;
        Vector3 closestKillerPosition = Vector3.positiveInfinity;
        float minDistance = float.MaxValue;
        // Walks the edge at x = anchor.x + scale.x. The int cast truncates, so a height of 3.7
        // gives 3 samples, at 1, 2 and 3 units from the anchor row in the direction of the scale's
        // sign.
        Vector3 start = new Vector3(transform.position.x + transform.localScale.x, transform.position.y);
        for (int i = 0; i < Mathf.Abs((int)transform.localScale.y); i++) {
            start += Vector3.up * Mathf.Sign(transform.localScale.y);
            List<NodeObject> closestKillers = GridManager.GetInstance().GetClosestNodeObjects(start, 1, typeof(KillerObject));
            foreach (NodeObject closestKiller in closestKillers) {
                // Killers whose CanKill returns false affect neither the colour nor the proximity
                // value.
                if (!((KillerObject)closestKiller).CanKill()) continue;
                Debug.DrawLine(start, closestKiller.GetIntPosition(), Color.red);
                if (Vector3.Distance(start, closestKiller.GetIntPosition()) < minDistance) {
                    closestKillerPosition = closestKiller.GetIntPosition();
                    closestPlayerPoint = start;
                    minDistance = Vector3.Distance(start, closestKiller.GetIntPosition());
                }
            }
        }

        // The same walk runs along the edge at y = anchor.y + scale.y, stepping across the width.
        start = new Vector3(transform.position.x, transform.position.y + transform.localScale.y);
        for (int i = 0; i < Mathf.Abs((int)transform.localScale.x); i++) {
            start += Vector3.right * Mathf.Sign(transform.localScale.x);
            List<NodeObject> closestKillers = GridManager.GetInstance().GetClosestNodeObjects(start, 1, typeof(KillerObject));
            foreach (NodeObject closestKiller in closestKillers) {
                if (!((KillerObject)closestKiller).CanKill()) continue;
                Debug.DrawLine(start, closestKiller.GetIntPosition(), Color.red);
                if (Vector3.Distance(start, closestKiller.GetIntPosition()) < minDistance) {
                    closestKillerPosition = closestKiller.GetIntPosition();
                    closestPlayerPoint = start;
                    minDistance = Vector3.Distance(start, closestKiller.GetIntPosition());
                }
            }
        }

        // Pivot is sampled on its own because the truncated edge walks can stop short of that
        // corner.
        start = Pivot;
        List<NodeObject> closestKillersPivot = GridManager.GetInstance().GetClosestNodeObjects(start, 1, typeof(KillerObject));
        foreach (NodeObject closestKiller in closestKillersPivot) {
            if (!((KillerObject)closestKiller).CanKill()) continue;
            Debug.DrawLine(start, closestKiller.GetIntPosition(), Color.red);
            if (Vector3.Distance(start, closestKiller.GetIntPosition()) < minDistance) {
                closestKillerPosition = closestKiller.GetIntPosition();
                closestPlayerPoint = start;
                minDistance = Vector3.Distance(start, closestKiller.GetIntPosition());
            }
        }

        // If no active killer was found, the killer position stays at positive infinity, the gap
        // becomes infinite and proximity clamps to 0.25, the far end of the tween.
        Vector3 distance = closestPlayerPoint - closestKillerPosition;
        // Uses the larger axis gap, clamped to 1..1.25 and shifted to 0..0.25. A gap of (1.1, 0.3)
        // gives 0.1, and any gap up to 1 gives 0.
        float proximity = Mathf.Clamp(Mathf.Max(Mathf.Abs(distance.x), Mathf.Abs(distance.y)), 1f, 1.25f) - 1;
        proximityToKiller = proximity;
        // The tween duration of 0.25 matches the proximity range, so the full colour range maps
        // onto it.
        playerMat.color = Tweening.TweenColor(proximity, ColorManager.Instance.GetColor("lock0"), ColorManager.Instance.GetColor("black"), .25f, Tween.QUADRATIC, Ease.OUT);
    }

    public void AddAnchor(Vector2 anchor) {
        anchors.Add(anchor);
    }

    /// <summary>
    /// Entry point for every death. The dying flag turns repeat calls into no-ops until StartGame,
    /// Revive or an aborted edit-mode death clears it.
    /// </summary>
    public void GameOver() {
        if ( !dying) {
            Handheld.Vibrate();
            AchievementManager.IncrementStatistic("timesDied");
            dying = true;
            Calibrate.StopCalibrate();
            StartCoroutine("DieCoroutineStart");
        }
    }

    public void TimeGameOver() {
        // The reason text is set even when a death is already in progress, although GameOver then
        // does nothing more.
        deathReason.text = LocalizationManager.Instance.GetLocalizedValue("timeDeath");
        GameOver();
    }

    public void KillGameOver() {
        // Guarded on its own so the sound, the countdown notice and the reason text happen once
        // per death.
        if (!dying) {
            SoundManager.SpawnSfxAudioBomb("death", true).transform.SetParent(transform);
            countDown.KillerDeath();
            deathReason.text = LocalizationManager.Instance.GetLocalizedValue("killerDeath");
            GameOver();
        }
    }

    /// <summary>
    /// Puts the player back at the grid's start as a 0.1 square. The sign on each axis points the
    /// square toward the end position. The method then syncs the mesh and the score label.
    /// </summary>
    public void ResetPlayer() {
        anchors = new List<Vector2>();
        movable = true;
        Vector2 anchor = GridManager.GetInstance().GetStartPosition();
        Vector2 endPosition = GridManager.GetInstance().GetEndPosition();
        anchors.Add(anchor);
        transform.position = anchor;
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;
        // For example, start (5,5) and end (2,8) match the second case and give a scale of (-0.1,
        // 0.1). A start on the same row as the end but to its right matches none of the first
        // three cases, so it falls through to (-0.1, -0.1).
        if (anchor.x <= endPosition.x && anchor.y <= endPosition.y) {
            transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        } else if (anchor.x > endPosition.x && anchor.y < endPosition.y) {
            transform.localScale = new Vector3(-0.1f, 0.1f, 0.1f);
        } else if (anchor.x < endPosition.x && anchor.y > endPosition.y) {
            transform.localScale = new Vector3(0.1f, -0.1f, 0.1f);
        } else {
            transform.localScale = new Vector3(-0.1f, -0.1f, 0.1f);
        }
        speed = 20;
        SetImagePosition();
        SetImageScale();
        percentageManager.SetScorePivot(transform.localScale);
        percentageManager.SetScorePosition(transform.position, transform.localScale);
    }

    public void ResetDeaths() {
        deathsInLevel = 0;
        consecutiveDeaths = 0;
    }

    public void ResetSpeed() {
        speed = 20;
    }

    public void SetImagePosition() {
        renderItem.position = transform.position;
    }

    /// <summary>
    /// Copies the logical scale to the mesh but keeps each axis at least 0.1 in size with its sign
    /// preserved, so a near-zero rectangle stays visible. For example, (0.05, -0.03) renders as
    /// (0.1, -0.1, 0.5). An exact 0 is treated as positive, and depth becomes 0.5 only when an axis
    /// was widened.
    /// </summary>
    public void SetImageScale() {

        renderItem.localScale = transform.localScale;

        if (transform.localScale.x < 0.1f) {
            if (transform.localScale.x >= 0f) {
                renderItem.localScale = new Vector3(0.1f, transform.localScale.y, 0.5f);
            }
        }

        if (transform.localScale.x > -0.1f) {
            if (transform.localScale.x < 0f) {
                renderItem.localScale = new Vector3(-0.1f, transform.localScale.y, 0.5f);
            }
        }

        if (transform.localScale.y < 0.1f) {
            if (transform.localScale.y >= 0f) {
                renderItem.localScale = new Vector3(renderItem.localScale.x, 0.1f, 0.5f);
            }
        }

        if (transform.localScale.y > -0.1f) {
            if (transform.localScale.y < 0f) {
                renderItem.localScale = new Vector3(renderItem.localScale.x, -0.1f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Does nothing while the player is frozen or dying. The axes are processed in turn, so a
    /// blocker or bounce on X is applied before Y is tested.
    /// </summary>
    public void Move() {
        bool bouncing = false;
        if ( !movable || dying) return;

        // movement with pressed axes
        bool speedChanged = false;
        Collidable collided = null;

        // X axis
        if (GetMovementAxis("Horizontal") != 0) {
            // An axis value of 0.5 at speed 20 and timeScale 1 grows the scale by 0.025 per call.
            // Dividing speed by timeScale makes the step shrink when timeScale is lowered.
            lastXScale = Vector3.right * GetMovementAxis("Horizontal") / (speed / Time.timeScale);
            // CheckCollision may shorten this step in place, end the game, or flag a bounce or a
            // speed tile.
            CheckCollision(ref lastXScale, out bouncing, out speedChanged, out collided);
            if (speedChanged) { // if the speed changes we check for collisions once again
                CheckCollision(ref lastXScale, out bouncing, out speedChanged, out collided);
            }

            transform.localScale += lastXScale;
        }

        if (bouncing && collided != null) {
            // A bounce pushes the scale back by one whole unit on the side that faces the bounce
            // object.
            transform.localScale -= (Vector3)CalculateCollisionDirection(collided.transform);
        }

        // Y axis
        bouncing = false;
        if (GetMovementAxis("Vertical") != 0) {
            lastYScale = Vector3.up * GetMovementAxis("Vertical") / (speed / Time.timeScale);
            CheckCollision(ref lastYScale, out bouncing, out speedChanged, out collided);
            if (speedChanged) {
                CheckCollision(ref lastYScale, out bouncing, out speedChanged, out collided);
            }
            transform.localScale += lastYScale;
        }

        if (bouncing && collided != null) {
            transform.localScale -= (Vector3)CalculateCollisionDirection(collided.transform);
        }

        bouncing = false;

        // If the speed did not change then reset it
        if ( !speedChanged) {
            // speedChanged holds only the result of the last CheckCollision call. With vertical
            // input present, a speed tile entered only on the X pass still gets its speed reset
            // here.
            speed = 20;
        }

        SetImageScale();
        percentageManager.SetScorePivot(transform.localScale);
        percentageManager.SetScorePosition(transform.position, transform.localScale);
        // A node under Pivot with a positive nodeType plays its sound on every call that has
        // input.
        NodeObject currentNodeObject = GridManager.Instance.GetNodeObject(Pivot);
        if (currentNodeObject.nodeType > 0 && Mathf.Abs(GetMovementAxis("Vertical")) + Mathf.Abs(GetMovementAxis("Horizontal")) > 0f) currentNodeObject.PlaySound();

        //Check if there is the need to enter the win zone
        CheckWinCondition();

        // Runs after the win check, so time counted in the win zone stops it from overriding the
        // win colour.
        CalculateProximityToKillerObject();
    }

    /// <summary>
    /// Halves the scale toward the anchor, so (4,-2) becomes (2,-1). It also clears dying and
    /// grants two seconds in which killers block instead of killing.
    /// </summary>
    public void Revive() {
        transform.localScale = transform.localScale / 2;
        EventManager.TriggerEvent("expandBubble");
        SetImageScale();
        percentageManager.SetScorePivot(transform.localScale);
        percentageManager.SetScorePosition(transform.position, transform.localScale);
        dying = false;
        Calibrate.CalibrateAccelerometer();
        immortal = true;
        Utilities.instance.StartDelayedMethodCoroutine(() => { immortal = false; }, 2f);
    }

    /// <summary>
    /// Tests the proposed scale against every registered collidable. lastScale is passed by ref to
    /// the same field that the blocker and speed branches assign by name, so those writes change
    /// the step the caller adds. The outputs are reset first, so they describe only this pass.
    /// </summary>
    private void CheckCollision(ref Vector3 lastScale, out bool bouncing, out bool speedChanged, out Collidable collided) {
        speedChanged = false;
        collided = null;
        bouncing = false;
        foreach (Collidable collidable in Collidable.collidables) {
            if (collidable.CollidingWithPivot(transform.position, transform.localScale + lastScale)) {
                if (collidable.blocker) { // Reset the player position if it collides with a blocker
                    // The larger component shows which axis is moving. The step becomes the
                    // contact distance scaled by minDistanceVector.
                    if (Mathf.Abs(lastScale.x) > Mathf.Abs(lastScale.y)) {
                        lastXScale = new Vector3(minDistanceVector.x, 0, 0) * collidable.GetDistanceBeforeContactWithPivot(transform.position, transform.localScale, lastScale).x;
                    } else {
                        lastYScale = new Vector3(0, minDistanceVector.y, 0) * collidable.GetDistanceBeforeContactWithPivot(transform.position, transform.localScale, lastScale).y;
                    }
                } else if (collidable.tag == "KillerObject") {
                    if (immortal) {// Reset the player position like a blocker if it is immortal
                        if (Mathf.Abs(lastScale.x) > Mathf.Abs(lastScale.y)) {
                            lastXScale = new Vector3(minDistanceVector.x, 0, 0) * collidable.GetDistanceBeforeContactWithPivot(transform.position, transform.localScale, lastScale).x;
                        } else {
                            lastYScale = new Vector3(0, minDistanceVector.y, 0) * collidable.GetDistanceBeforeContactWithPivot(transform.position, transform.localScale, lastScale).y;
                        }
                    } else {
                        // Without the revive grace, touching an active killer ends the run from
                        // inside the loop, and the remaining collidables are still visited.
                        KillGameOver();
                    }
                } else if (collidable.tag == "NodeObject") { //NodeObject
                    collidable.OnCollidableEnter();
                } else if (collidable.gameObject.tag == "BounceObject") {
                    // Only the first bounce object is kept for the push-back, though each bounce
                    // object touched pops up.
                    if ( !bouncing) {
                        collided = collidable;
                        bouncing = true;
                    }
                    collidable.GetComponent<BounceObject>().PopUp();
                } else if (collidable.gameObject.tag == "SlowGridEntity" || collidable.gameObject.tag == "FastGridEntity") {
                    // A speed tile counts only once Pivot is inside it. The step is rebuilt with
                    // the current speed before the tile's enter handler runs, and speedChanged
                    // asks Move for a second pass.
                    if (collidable.IsPointInside(Pivot)) {
                        if (Mathf.Abs(lastScale.x) > Mathf.Abs(lastScale.y)) {
                            lastXScale = Vector3.right * GetMovementAxis("Horizontal") / (speed / Time.timeScale);
                        } else {
                            lastYScale = Vector3.up * GetMovementAxis("Vertical") / (speed / Time.timeScale);
                        }
                        collidable.OnCollidableEnter();
                        speedChanged = true;
                    }
                } else {
                    collidable.OnCollidableEnter();
                }
            }
        }
    }

    /// <summary>
    /// In joystick mode, the finger drag is divided by a share of the screen size and multiplied by
    /// the sensibility option. Screen sizes are ints, so on a 1080-wide screen the vertical divisor
    /// is 1080/25 = 43. Vertical uses Screen.width and horizontal uses Screen.height. Any other
    /// axis name logs an error and returns 0.
    /// </summary>
    private float GetMovementAxis(string axis) {
        if (axis == "Vertical") {
            if (OptionManager.JoyStickControl) {
                return (((InputManager.FingerMovementVector().y / (Screen.width / 25)) * OptionManager.Sensibility));
            } else {
                return Utilities.GetVerticalAxis();
            }
        } else if (axis == "Horizontal") {
            if (OptionManager.JoyStickControl) {
                return (((InputManager.FingerMovementVector().x / (Screen.height / 25)) * OptionManager.Sensibility));
            } else {
                return Utilities.GetHorizontalAxis();
            }
        }

        Debug.LogError("Selected axis:" + axis + " is not a valid axis");
        return 0f;
    }

    /// <summary>
    /// Picks which side of the rectangle faces the other transform. The angle from the centre to
    /// that transform is made to run 0..360 counter-clockwise. It is then split into sectors sized
    /// by the diagonals: angle1 is the diagonal's angle above the horizontal, and angle2 is its
    /// complement.
    /// </summary>
    private Vector2 CalculateCollisionDirection(Transform other) {
        Vector2 center = Vector2.Lerp(transform.position, transform.position + transform.localScale, 0.5f);
        Vector2 direction = (Vector2)other.position - center;
        direction = direction.normalized;
        float angle = Vector2.Angle(Vector2.right, direction);
        if (other.position.y<center.y) {
            angle = 360-angle;
        }

        float angle1 = Mathf.Abs(Mathf.Asin(transform.localScale.y/Mathf.Sqrt(transform.localScale.x* transform.localScale.x+ transform.localScale.y* transform.localScale.y))*Mathf.Rad2Deg);
        float angle2 = Mathf.Abs(Mathf.Asin(transform.localScale.x / Mathf.Sqrt(transform.localScale.x * transform.localScale.x + transform.localScale.y * transform.localScale.y)) * Mathf.Rad2Deg);

        // For a 2 by 2 square, both angles are 45, giving limits of 45, 135, 225 and 315. A target
        // at 100 degrees lies in the second sector, so up is returned. Angles past limit4 wrap
        // back to right.
        float limit1 = angle1;
        float limit2 = limit1+angle2*2;
        float limit3 = limit2 + angle1 * 2;
        float limit4 = limit3 + angle2 * 2;
        if (angle<limit1) {
            return Vector2.right;
        } else if (angle<limit2) {
            return Vector2.up;
        } else if (angle < limit3) {
            return Vector2.left;
        } else if (angle < limit4) {
            return Vector2.down;
        }
        return Vector2.right;
        
    }

    /// <summary>
    /// Listener for startGame, which DieCoroutineEnd fires to end the dying state.
    /// </summary>
    private void StartGame() {
        dying = false;
    }

    /// <summary>
    /// Near the end, time accumulates while winning fires on each call. Once the time reaches
    /// winTime, win fires, the pause panel is hidden and the timer restarts. Leaving the zone
    /// zeroes the timer and fires winning once more, so the colour returns to its zero-time value.
    /// </summary>
    private void CheckWinCondition() {
        if (GridManager.GetInstance().DistanceToEnd() < GameManager.Instance.minWinDistance) {
            if (timeInWinZone < GameManager.Instance.winTime) {
                EventManager.TriggerEvent("winning");
                timeInWinZone += Time.deltaTime;
            } else {
                EventManager.TriggerEvent("win");
                PauseStateManager.GetInstance().panel.HidePanel();
                timeInWinZone = 0;
            }
        } else if (timeInWinZone > 0.0001f) {
            timeInWinZone = 0;
            EventManager.TriggerEvent("winning");
        }
    }

    private void OnWin() {
        Calibrate.StopCalibrate();
        EventManager.TriggerEvent("shrinkBubble");
        ResetDeaths();
    }

    /// <summary>
    /// Starts the death sequence two frames after GameOver. While the game is paused outside the
    /// level editor it waits, but leaving the play state aborts the sequence with dying still set.
    /// A death during editing clears dying and stops there.
    /// </summary>
    private IEnumerator DieCoroutineStart() {
        yield return null;
        yield return null;
        while (PlayStateManager.instance.pause && GameManager.CurrentStateID != StateID.EditLevelStateID) {
            if (GameManager.CurrentStateID != StateID.PlayStateID) {
                yield break;
            }
            yield return null;
        }
        if (GameManager.CurrentStateID == StateID.EditLevelStateID) {
            if (EditLevelStateManager.instance.Editing) {
                dying = false;
                yield break;
            }
        }
        // Half a second of shake and bubble shrink plays before the death screen, blur and fade.
        EventManager.TriggerEvent("shake");
        EventManager.TriggerEvent("shrinkBubble");
        yield return new WaitForSeconds(.5f);
        EventManager.TriggerEvent("onPlayerDeath");
        deathAnimator.SetTrigger("start");
        EventManager.TriggerEvent("blurOn");
        EventManager.TriggerEvent("gameFadeOn");
        deathAnimator.SetBool("revive", false);
        // Revive is offered only in the play state, and only when the grid allows it. The animator
        // bool is set after the prompt coroutine starts.
        if (GridManager.Instance.CheckReviveCondition() && GameManager.CurrentStateID == StateID.PlayStateID) {
            StartCoroutine("WaitForReviveConfirmation");
            deathAnimator.SetBool("revive", true);
        }
    }
    /// <summary>
    /// Listens for the confirm or refuse event, polling until one arrives. Confirming plays the
    /// revive animation and adds one life, while refusing just exits the death animation. Either
    /// way, the blur and fade are removed and both listeners are dropped.
    /// </summary>
    private IEnumerator WaitForReviveConfirmation() {
        bool reviveConfirmation = false;
        bool answerRecieved = false;
        EventManager.StartListening("confirmRevive", () => { reviveConfirmation = true; answerRecieved = true; });
        EventManager.StartListening("refuseRevive", () => { reviveConfirmation = false; answerRecieved = true; });
        Debug.Log("waiting for revive answer");
        AbilityManager.instance.ShowShop(Ability.REVIVE);
        yield return new WaitUntil(() => { return answerRecieved; });
        Debug.Log("answer recieved");
        if (reviveConfirmation) {
            Debug.Log("Revive chosen");
            reviveAnimator.SetTrigger("start");
            LivesManager.instance.AddLives(1);
            deathAnimator.SetTrigger("exitRevive");
        } else {
            deathAnimator.SetTrigger("exit");
        }
        deathAnimator.SetBool("revive", false);
        EventManager.TriggerEvent("blurOff");
        EventManager.TriggerEvent("gameFadeOff");
        EventManager.StopListening("confirmRevive");
        EventManager.StopListening("refuseRevive");
    }

    /// <summary>
    /// Runs when the death animation finishes. A death within timeBetweenConsecutiveDeaths of the
    /// last one counts as consecutive. With a 3 second window and deaths 2 seconds apart, the sixth
    /// death triggers recalibration and the count restarts. The timer restarts here, not in
    /// GameOver.
    /// </summary>
    private IEnumerator DieCoroutineEnd() {
        EventManager.TriggerEvent("blurOff");
        EventManager.TriggerEvent("gameFadeOff");
        if (timeSinceLastDeath <= GameManager.GetInstance().timeBetweenConsecutiveDeaths) {
            consecutiveDeaths++;
            if (consecutiveDeaths > 5) {
                Utilities.instance.CalibrateAccelerometer();
                consecutiveDeaths = 0;
            }
        } else {
            consecutiveDeaths = 0;
        }
        renderItem.position = transform.position;
        timeSinceLastDeath = 0;
        // Waits out a pause, but continues at once in the editor and aborts if the play state was
        // left.
        while (PlayStateManager.instance.pause) {
            if (GameManager.CurrentStateID == StateID.EditLevelStateID) {
                break;
            }
            if (GameManager.CurrentStateID != StateID.PlayStateID) {
                yield break;
            }
            yield return null;
        }
        // Resetting the grid and firing startGame ends the death, since startGame clears dying
        // through StartGame.
        GridManager.Instance.ResetGrid();
        EventManager.TriggerEvent("startGame");
        deathAnimator.SetBool("revive", false);
        yield return null;
    }
}
