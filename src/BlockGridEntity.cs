/*
 * Builds an invisible blocking rectangle on the level grid. The static Generate creates a cube
 * primitive, attaches this component and calls SetUpGridEntity. Setup tags the object, enlarges
 * it, gives it the transparent material, adds a RectCollidable marked as a blocker, sets its
 * starting visibility and then passes the encoding to the base class. Encode writes "start/end/2",
 * and the trailing 2 is the type code that GridEntity.Decode sends to this class. Hiding fades the
 * material out during play or level editing and switches the renderer off directly elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockGridEntity : GridEntity {

    /// <summary>
    /// Showing only enables the renderer. Hiding in the play or edit-level state fades the material
    /// alpha to zero over about a second and leaves the renderer enabled. In any other state it
    /// disables the renderer at once.
    /// </summary>
    public void SetVisible(bool visible) {
        if (visible) {
            GetComponent<MeshRenderer>().enabled = visible;
        }
        else if (GameManager.GetInstance().GetCurrentStateID() == StateID.PlayStateID || GameManager.GetInstance().GetCurrentStateID() == StateID.EditLevelStateID) {
            StartFadeOutCoroutine();
        }
        else {
            GetComponent<MeshRenderer>().enabled = visible;
        }
    }

    // Encoding
    public static string GenerateEncoding(Vector3 startPos, Vector3 endPos) {
        return Encode(startPos, endPos);
    }

    // Setup
    public override void SetUpGridEntity(string gridEntityEncoding) {
        gameObject.tag = "BlockGridEntity";
        name = gameObject.tag;
        if (GridManager.GetInstance().GetCurrentLevel() < 2) {
            // Subtracting Vector3.forward cancels the z part, so only x and y grow: by 0.8 below
            // level 2 and by 1 from level 2 on. For example, a decoded scale of (3, 2, 0.1)
            // becomes (3.8, 2.8, 0.1) on level 1 and (4, 3, 0.1) on level 2.
            transform.localScale += new Vector3(0.8f, 0.8f, 1f) - Vector3.forward;
        }
        else {
            transform.localScale += Vector3.one - Vector3.forward;
        }

        GetComponent<MeshRenderer>().material = GridManager.GetInstance().transparentMaterial;

        RectCollidable rectCollidable = gameObject.AddComponent<RectCollidable>();
        // The collider is sized after the enlargement, so it covers the grown cube rather than the
        // decoded cell rectangle.
        rectCollidable.SetSize(transform.localScale);
        rectCollidable.blocker = true;
        // The block is visible only in the edit-level state while editing is on. In the play state
        // this starts the fade-out instead.
        SetVisible(GameManager.GetInstance().GetCurrentStateID() == StateID.EditLevelStateID && EditLevelStateManager.instance.Editing);

        // The base call runs last. It stores the encoding that ContainsNodeObject and the corner
        // getters parse, and removes the primitive's BoxCollider.
        base.SetUpGridEntity(gridEntityEncoding);
    }

    // Generator
    public static GridEntity Generate(Vector3 position, Vector3 scale, string gridEntityEncoding) {
        GameObject gridEntityGameObject = GameObject.CreatePrimitive(PrimitiveType.Cube);

        gridEntityGameObject.transform.position = position;
        gridEntityGameObject.transform.localScale = scale;

        BlockGridEntity blockGridEntity = gridEntityGameObject.AddComponent<BlockGridEntity>();
        blockGridEntity.SetUpGridEntity(gridEntityEncoding);
        return blockGridEntity;
    }

    private void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    // Do player is inside this grid entity
    public override bool ContainsNodeObject(NodeObject nodeObject) {
        // Widens the base test by one unit on each side. With start (2,3) and end (4,5), a node at
        // (1,6) counts as inside but one at (0,3) does not.
        Vector3 nodePosition = nodeObject.GetIntPosition();
        Vector3 startPosition = GetStartPosition();
        Vector3 endPosition = GetEndPosition();

        if (nodePosition.x >= startPosition.x - 1f && nodePosition.y >= startPosition.y - 1f
            && nodePosition.x <= endPosition.x + 1f && nodePosition.y <= endPosition.y + 1f) {
            return true;
        }
        return false;
    }

    public override void ToggleEntity() {
    }

    // Encode string
    public static string Encode(Vector3 startPos, Vector3 endPos) {
        string gridEntityEncoding = string.Empty;
        // The x and y strings of each corner are joined with nothing between them. Decode reads
        // them back one character per coordinate, with 'Z' as a minus prefix.
        gridEntityEncoding += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
        gridEntityEncoding += "/";
        gridEntityEncoding += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
        gridEntityEncoding += "/" + 2;

        return gridEntityEncoding;
    }

    private void StartFadeOutCoroutine() {
        StartCoroutine(FadeOutCoroutine());
    }

    private IEnumerator FadeOutCoroutine() {
        float time = 0;
        // Reading renderer.material gives this renderer its own material instance, so only this
        // block fades.
        Material mat = GetComponent<MeshRenderer>().material;
        Color startColor = mat.color;
        Color endColor = new Color(mat.color.r, mat.color.g, mat.color.b, 0);
        while (time < 1) {
            time += Time.deltaTime;
            mat.color = Tweening.TweenColor(time, startColor, endColor, 1, Tween.QUADRATIC, Ease.OUT);
            yield return null;
        }

        // The loop stops once time reaches 1 or more, so this sets alpha to exactly zero.
        mat.color = endColor;
    }
}
