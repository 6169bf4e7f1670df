/*
 * A speed-up zone on the level grid. Generate creates a cube and calls SetUpGridEntity, which tags
 * it, colors it, stores the encoding through the base class, adds a RectCollidable whose enter
 * event calls SetSpeed, and moves it to z 0.2. SetSpeed switches the sound snapshot to FAST, sets
 * the player to the fast speed and sets inside. Update switches the snapshot back to NORMAL once
 * the test point leaves the rectangle. Encode writes type code 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FastGridEntity : GridEntity {
    private bool inside = false;

    // Encoding
    public static string GenerateEncoding(Vector3 startPos, Vector3 endPos) {
        return Encode(startPos, endPos);
    }

    // Setup
    public override void SetUpGridEntity(string gridEntityEncoding) {
        gameObject.tag = "FastGridEntity";
        name = gameObject.tag;
        
        GetComponent<MeshRenderer>().material = GridManager.GetInstance().fastMaterial;
        // The palette color comes from the added ColorSelector under the key "antracite".
        gameObject.AddComponent<ColorSelector>().key = "antracite";


        base.SetUpGridEntity(gridEntityEncoding);
        // The collider is sized from the decoded scale with no enlargement, unlike the block
        // entity.
        collidable = gameObject.AddComponent<RectCollidable>();
        ((RectCollidable)collidable).SetSize(transform.localScale);
        collidable.onCollidableEnter += SetSpeed;
        Vector3 pos = transform.position;
        pos.z = 0.2f;
        transform.position = pos;
    }

    // Generator
    public static GridEntity Generate(Vector3 position, Vector3 scale, string gridEntityEncoding) {
        GameObject gridEntityGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);

        gridEntityGameObject.transform.position = position;
        gridEntityGameObject.transform.localScale = scale;

        FastGridEntity fastGridEntity = gridEntityGameObject.AddComponent<FastGridEntity>();
        fastGridEntity.SetUpGridEntity(gridEntityEncoding);
        return fastGridEntity;
    }

    private IEnumerator Start() {
        // Waits until every remote parameter reports ready and does nothing afterwards.
        yield return new WaitUntil(() => RemoteSettingsManager.Instance.NumberOfRemoteParametersReady == RemoteSettingsManager.Instance.numberOfRemoteParametersToSync);
    }
    // Update is called once per frame
    void Update () {
		// The test point is the player's position plus its local scale, not its center. Only the
		// sound snapshot is reset here; the player's speed is left as SetSpeed set it.
		if(inside && !collidable.IsPointInside(PlayStateManager.instance.player.transform.position+PlayStateManager.instance.player.transform.localScale)) {
            SoundManager.SwitchSnapShot(SelectedSnapshot.NORMAL);
            inside = false;
        }
	}

    // Set speed fast
    public void SetSpeed() {
        // The snapshot switch is made only when it is not already FAST. The speed and the inside
        // flag are set on every entry.
        if (SoundManager.CurrentlySelectedSnapshot != SelectedSnapshot.FAST) {
            SoundManager.SwitchSnapShot(SelectedSnapshot.FAST);
        }

        inside = true;
        GridManager.GetInstance().player.Speed = GameManager.Instance.fastSpeed;
    }

    public override void ToggleEntity() {
    }

    // Encode string
    public static string Encode(Vector3 startPos, Vector3 endPos)
    {
        string gridEntityEncoding = string.Empty;
        gridEntityEncoding += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
        gridEntityEncoding += "/";
        gridEntityEncoding += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
        // Type code 1 is the one GridEntity.Decode sends to FastGridEntity.
        gridEntityEncoding += "/"+ 1;

        return gridEntityEncoding;
    }
}
