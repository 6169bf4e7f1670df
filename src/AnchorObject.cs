/*
 * Snaps the player onto an anchor node and shrinks the player away. A collision calls
 * OnCollidableEnter, which calls the public ShrinkCoroutine(). That method returns early if the
 * player cannot move or is dying. Otherwise it flips the player's scale by the direction of
 * approach, moves the player onto the anchor, records the anchor through AddAnchor, and starts the
 * coroutine overload. The coroutine blocks player movement for 0.2 seconds while it tweens the
 * scale toward endScale, then restores movement and fires "playerShrunk".
 */
using UnityEngine;
using System.Collections;

public class AnchorObject : NodeObject {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ShrinkCoroutine()
	{
		Transform player = PlayStateManager.instance.player.transform;

		if(!PlayStateManager.instance.player.Movable || PlayStateManager.instance.player.Dying)
			return;

		// Cancel position of anchor from position of player and use it to update the scale.
		float x = transform.position.x - player.position.x;
		// Each offset is moved 0.1 toward zero. For example, an anchor at x=3 and a player at x=1
		// gives 2, then 1.9. An offset of exactly 0 falls to the else branch and becomes 0.1.
		if (x > 0) x += -0.1f;
		else x += +0.1f;
		
		float y = transform.position.y - player.position.y;
		if(y > 0) y += -0.1f;
		else y += +0.1f;
		
		// This compares only x and y, so a player already on the anchor's spot is left alone
		// whatever its z.
		if((Vector2)player.position != (Vector2)transform.position) {
            // Cells are compared by truncated int coordinates. When both differ, the new scale is
            // the negated adjusted offset: offsets (1, -1) become (0.9, -0.9) and give scale
            // (-0.9, 0.9). When neither differs, no branch runs and the scale stays as it was.
            if ((int)player.position.x != (int)transform.position.x
                && (int)player.position.y != (int)transform.position.y)
            {
                player.localScale = new Vector3(-x, -y, player.localScale.z); // Diagonal collision - flip in both directions
            }
            else if((int)player.position.x == (int)transform.position.x
				&&  (int)player.position.y != (int)transform.position.y)
            {
                player.localScale = new Vector3(player.localScale.x, -player.localScale.y, player.localScale.z); // Horizontal collision, vertical direction
            }
            else if((int)player.position.x != (int)transform.position.x
				&&  (int)player.position.y == (int)transform.position.y)
            {
                player.localScale = new Vector3(-player.localScale.x, player.localScale.y, player.localScale.z); // Vertical collision, horizontal direction
            }

            player.position = transform.position;

			GridManager.GetInstance().player.AddAnchor(transform.position);
			StartCoroutine(ShrinkCoroutine(Vector3.zero));
		}
	}

	protected void OnCollidableEnter() {
		ShrinkCoroutine();
	}

	protected virtual IEnumerator ShrinkCoroutine(Vector3 endScale)
	{
		AchievementManager.IncrementStatistic("anchorsHit");
		SoundManager.SpawnSfxAudioBomb("anchor", playOnAwake: true);
		
		float time = 0;

		Player player = GridManager.GetInstance().player;
		player.Movable = false;
		Vector3 startScale = player.transform.localScale;

        player.SetImagePosition();
        while (time < 0.2f)
        {
            player.transform.localScale = Tweening.TweenVector(time, startScale, endScale, 0.2f, Tween.QUADRATIC, Ease.IN);
            player.SetImageScale();

            time += Time.deltaTime;

            // The score display follows the shrinking player on every node except the end node.
            if (nodeType != Consts.EndObject) //if it isnt the endNode
            {
                player.PercentageManager.SetScorePivot(player.transform.localScale);
                player.PercentageManager.SetScorePosition(player.transform.position, player.transform.localScale);
            }

            yield return null;
        }

		// The loop exits on the first frame past 0.2 seconds, so the scale is set exactly here.
		player.transform.localScale = endScale;
        player.SetImagePosition();
        player.SetImageScale();
        player.Movable = true;
		EventManager.TriggerEvent("playerShrunk");
	}
}
