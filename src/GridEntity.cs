/*
 * Shared base for rectangular level zones described by an encoding "start/end/type". Decode splits
 * the encoding, turns the two corners into a center and a size, and dispatches on the type code to
 * a subclass Generate, which must call SetUpGridEntity to store the encoding. Every geometric
 * query re-parses that stored string, so GetStartPosition and GetEndPosition return the minimum
 * and maximum corners whatever the drag direction. ModifyGridEntity and MoveGridEntity keep the
 * grid object's encoding list in step with the instance, and RemoveGridEntity removes the entry
 * and then the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GridEntity : MonoBehaviour
{
    /// <summary>
    /// The only stored description of the rectangle. The corner getters and OnDrawGizmos need it
    /// set before they run.
    /// </summary>
    protected string gridEntityEncoding;

    Vector3 localScale;

    public Action toggleActions;

    // Toggle action
    public abstract void ToggleEntity();
    public string GetGridEntityEncoding()
    {
        return gridEntityEncoding;
    }

    protected Collidable collidable;    
    // Set up
    public virtual void SetUpGridEntity(string gridEntityEncoding) {
        // Removes the BoxCollider that a cube primitive comes with. The subclasses add their own
        // RectCollidable.
        Destroy(GetComponent<BoxCollider>());
        this.localScale = transform.localScale;

        this.gridEntityEncoding = gridEntityEncoding;
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        // In the editor, draws a small red cube at the rectangle's center with lines to both
        // corners.
        var pos = (GetStartPosition() + GetEndPosition()) / 2;
        Gizmos.DrawCube(pos, Vector3.one/5);
        Gizmos.DrawLine(pos, GetEndPosition());
        Gizmos.DrawLine(pos, GetStartPosition());
    }

    public virtual bool ContainsNodeObject(Vector3 position) {
        Vector3 startPosition = GetStartPosition();
        Vector3 endPosition = GetEndPosition();

        // An inclusive bounds test on x and y only. The z value is ignored.
        if (position.x >= startPosition.x && position.y >= startPosition.y
            && position.x <= endPosition.x && position.y <= endPosition.y) {
            return true;
        }
        return false;
    }
    public virtual bool ContainsNodeObject(NodeObject nodeObject) {
        Vector3 nodePosition = nodeObject.GetIntPosition();
        Vector3 startPosition = GetStartPosition();
        Vector3 endPosition = GetEndPosition();

        if (nodePosition.x >= startPosition.x && nodePosition.y >= startPosition.y
            && nodePosition.x <= endPosition.x && nodePosition.y <= endPosition.y) {
            return true;
        }
        return false;
    }

    // delete
    public void RemoveGridEntity() {
        // The encoding is removed from the grid object's list before the object is destroyed.
        GridManager.GetInstance().GetGridObject().RemoveGridEntity(this);
        Destroy(gameObject);
    }

    public void ModifyGridEntity(string gridEntityEncoding) {
        // The grid object receives the old encoding to find the entry and the new one to replace
        // it. The field is overwritten only afterwards.
        GridManager.GetInstance().GetGridObject().ModifyGridEntity(this.gridEntityEncoding, gridEntityEncoding);
        this.gridEntityEncoding = gridEntityEncoding;
    }

    //Encode and decode stuff
    public static GridEntity Decode(string gridEntityEncoding) {
        string[] parts = gridEntityEncoding.Split('/');

        int x = 0;
        int y = 0;
        int digitCount = 0;

        bool isMinus = false;
        // Reads one character per value: 'Z' makes the next digit negative, the first digit is x
        // and later digits are y, each digit through Base32ToInt. For example, "3Z2/54/0" gives
        // start (3,-2) and end (5,4).
        foreach (char c in parts[0]) {
            if(c == 'Z') {
                isMinus = true;
                continue;
            } else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            } else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 startPos = new Vector3(x, y);
        digitCount = 0;
        foreach (char c in parts[1]) {
            if (c == 'Z') {
                isMinus = true;
                continue;
            }
            else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 endPos = new Vector3(x, y);
        // Sizes count whole cells inclusively, and the center is the midpoint moved one unit along
        // z. The example above gives width 3, height 7 and center (4,1,1).
        float height = Mathf.Abs(endPos.y - startPos.y) + 1;
        float width = Mathf.Abs(endPos.x - startPos.x) + 1;
        Vector3 pozicija = Vector3.Lerp(startPos, endPos, 0.5f) + Vector3.forward;
        Vector3 velikost = new Vector3(width, height, 0.1f);
        // A type code outside 0 to 3 returns null.
        switch (parts[2]) {
            case "0":
                return SlowGridEntity.Generate(pozicija, velikost, gridEntityEncoding);
            case "1":
                return FastGridEntity.Generate(pozicija, velikost, gridEntityEncoding);
            case "2":
                return BlockGridEntity.Generate(pozicija, velikost, gridEntityEncoding);
            case "3":
                return LockGridEntity.Generate(pozicija, velikost, gridEntityEncoding);
        }
        return null;
    }

    //Move grid entity
    public void MoveGridEntity(Vector3 newCenter) {
        Vector3 startPos = GetStartPosition();
        Vector3 endPos = GetEndPosition();
        var center = (startPos + endPos) / 2;

        // Keeps the size by moving both corners by their offset from the old center. Corners (2,2)
        // to (4,3) have center (3,2.5), and a move to (6,2.5) gives (5,2) to (7,3). The (int)
        // casts in EncodePosition truncate fractions.
        var startLocal = startPos - center;
        var endLocal = endPos - center;
        var newEncoding = EncodePosition(newCenter+startLocal , newCenter+endLocal);
        string[] parts = gridEntityEncoding.Split('/');
        Debug.Log(gridEntityEncoding);
        // Every part after the corners is added back with a trailing slash, then the final slash
        // is cut, which restores the type code.
        for (int i = 2; i < parts.Length; i++) {
            newEncoding += parts[i] + "/";
        }
        newEncoding = newEncoding.Remove(newEncoding.Length-1);
        Debug.Log(newEncoding + string.Empty + GridManager.Instance.gridObject.GetGridEntities().Contains(newEncoding));
        // If a different entity already has exactly the new encoding, this one is removed instead
        // of being moved on top of it. A move to the same place only reapplies the position.
        if (newEncoding != gridEntityEncoding && GridManager.Instance.gridObject.GetGridEntities().Contains(newEncoding)) {
            RemoveGridEntity();
        } else {
            transform.position = newCenter;
            ModifyGridEntity(newEncoding);
        }
    }

    protected Vector3 GetStartPosition() {
        // Parses the corners the same way Decode does and returns the smaller value on each axis.
        string[] parts = gridEntityEncoding.Split('/');

        int x = 0;
        int y = 0;
        int digitCount = 0;

        bool isMinus = false;
        foreach (char c in parts[0]) {
            if (c == 'Z') {
                isMinus = true;
                continue;
            } else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            } else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 startPos = new Vector3(x, y);
        digitCount = 0;
        foreach (char c in parts[1]) {
            if (c == 'Z') {
                isMinus = true;
                continue;
            } else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            } else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 endPos = new Vector3(x, y);
        return new Vector3(startPos.x < endPos.x ? startPos.x : endPos.x, startPos.y < endPos.y ? startPos.y : endPos.y);
    }

    protected Vector3 GetEndPosition() {
        // The same parse as GetStartPosition, but it returns the larger value on each axis.
        string[] parts = gridEntityEncoding.Split('/');

        int x = 0;
        int y = 0;
        int digitCount = 0;

        bool isMinus = false;
        foreach (char c in parts[0]) {
            if (c == 'Z') {
                isMinus = true;
                continue;
            }
            else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 startPos = new Vector3(x, y);
        digitCount = 0;
        foreach (char c in parts[1]) {
            if (c == 'Z') {
                isMinus = true;
                continue;
            }
            else digitCount++;
            int mul = 1;
            if (isMinus) mul = -1;
            if (digitCount == 1) {
                x = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            else {
                y = Utilities.Base32ToInt(c.ToString()) * mul;
            }
            isMinus = false;
        }
        Vector3 endPos = new Vector3(x, y);
        return new Vector3(startPos.x > endPos.x ? startPos.x : endPos.x, startPos.y > endPos.y ? startPos.y : endPos.y);
    }

    private string EncodePosition(Vector3 startPos, Vector3 endPos) {
        // Writes the corners in the same format as the subclass Encode methods but ends with a
        // slash, so the caller appends the type part.
        string encodedPosition = string.Empty;
        encodedPosition += Utilities.IntToBase32((int)startPos.x) + string.Empty + Utilities.IntToBase32((int)startPos.y);
        encodedPosition += "/";
        encodedPosition += Utilities.IntToBase32((int)endPos.x) + string.Empty + Utilities.IntToBase32((int)endPos.y);
        encodedPosition += "/";
        return encodedPosition;
    }
}
