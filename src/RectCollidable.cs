/*
 * Treats this object as an axis-aligned rectangle in the XY plane, centred on collidablePosition
 * with full extent size, and answers collision queries against points and other rectangles. Other
 * rectangles arrive either as a centre and size or as a pivot corner with a signed scale whose
 * signs pick which corner the pivot is. All overlap tests use strict comparisons, so shapes that
 * only share an edge do not count as touching.
 */
using UnityEngine;

public class RectCollidable : Collidable
{
    public Vector3 size;

    public Vector3 Size { get { return size; } set { size = value; } } //To allow changing size during runtime
    public void SetSize(Vector3 size) {
        this.size = size;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.5f,0.5f,0.5f,0.3f);
        // The gizmo is drawn at transform.position plus offset, using the same size as the tests.
        Gizmos.DrawCube(transform.position + offset, size);
    }

    //Calculate if point is inside rectangle
    public override bool IsPointInside(Vector3 point)
    {
        // A point exactly on an edge is outside: with size (2,2) centred at the origin, the point
        // (1,0) meets rectMax.x <= point.x and returns false.
        Vector2 rectMin = collidablePosition - size/2,
                rectMax = collidablePosition + size/2;
        if(rectMax.x <= point.x || rectMin.x >= point.x ||
           rectMin.y >= point.y || rectMax.y <= point.y)
        {
            return false;
        }
        return true;
    }

    //Calculate if rectangle is touching rectangle
    public override bool Colliding(Vector3 otherPosition, Vector3 otherScale)
    {
        Vector2 rectMin = otherPosition - otherScale/2,
                rectMax = otherPosition + otherScale/2,
                compareRectMin = collidablePosition - size/2,
                compareRectMax = collidablePosition + size/2;
        // Separation on either axis means no contact; this rectangle spanning x 0 to 2 and the
        // other spanning 2 to 4 returns false.
        if(rectMax.x <= compareRectMin.x || compareRectMax.x <= rectMin.x ||
           rectMax.y <= compareRectMin.y || compareRectMax.y <= rectMin.y)
        {
            return false;
        }
        return true;
    }

    //Calculate if rectangle is touching rectangle
    public override bool CollidingWithPivot(Vector3 otherPosition, Vector3 otherScale)
    {
        Vector2 rectMin, rectMax;
        // The branches rebuild min and max corners from the pivot and signed scale; pivot (5,5)
        // with scale (-2,3) gives min (3,5) and max (5,8).
        if(otherScale.x >= 0 && otherScale.y >= 0)
        {
            rectMin = otherPosition;
            rectMax = new Vector2(otherScale.x, otherScale.y) + rectMin;
        }
        else if(otherScale.x < 0 && otherScale.y > 0)
        {
            rectMin = new Vector2(otherPosition.x + otherScale.x, otherPosition.y);
            rectMax = new Vector2(otherPosition.x, otherPosition.y + otherScale.y);
        }
        else if(otherScale.x > 0 && otherScale.y < 0)
        {
            rectMin = new Vector2(otherPosition.x, otherPosition.y + otherScale.y);
            rectMax = new Vector2(otherPosition.x + otherScale.x, otherPosition.y);
        }
        else
        {
            // Reached when both components are negative and also for scales such as (0,-1) or
            // (-1,0), where the pivot still becomes the max corner.
            rectMax = otherPosition;
            rectMin = new Vector2(otherScale.x, otherScale.y) + rectMax;
        }

        Vector2 compareRectMin = collidablePosition - size/2,
                compareRectMax = collidablePosition + size/2;
        if(rectMax.x <= compareRectMin.x || compareRectMax.x <= rectMin.x ||
           rectMax.y <= compareRectMin.y || compareRectMax.y <= rectMin.y)
        {
            return false;
        }
        return true;
    }

    public override Vector3 GetDistanceBeforeContact(Vector3 otherPosition, Vector3 otherScale, Vector3 expectedChange)
    {
        // Always reports zero, whatever the inputs.
        return Vector2.zero;
    }
    //Calculate the coordinates from which the otherRectangle can not move closer to this rectangle
    //Assumes the rectangle's pivot is where it's max/min on the x and y axis is
    //ie a rectangle that is negativeInfinity in both x and y direction but has scale 1,1 will actually give a range from [-inf,-inf] to [1,1]
    public override Vector3 GetDistanceBeforeContactWithPivot(Vector3 otherPosition, Vector3 otherScale, Vector3 expectedChange)
    {
        Vector3 retVal = Vector2.zero;

        Vector2 rectMin, rectMax;
        if(otherScale.x >= 0 && otherScale.y >= 0)
        {
            rectMin = otherPosition;
            rectMax = new Vector2(otherScale.x, otherScale.y) + rectMin;
        }
        else if(otherScale.x < 0 && otherScale.y > 0)
        {
            rectMin = new Vector2(otherPosition.x + otherScale.x, otherPosition.y);
            rectMax = new Vector2(otherPosition.x, otherPosition.y + otherScale.y);
        }
        else if(otherScale.x > 0 && otherScale.y < 0)
        {
            rectMin = new Vector2(otherPosition.x, otherPosition.y + otherScale.y);
            rectMax = new Vector2(otherPosition.x + otherScale.x, otherPosition.y);
        }
        else
        {
            rectMax = otherPosition;
            rectMin = new Vector2(otherScale.x, otherScale.y) + rectMax;
        }

        Vector2 compareRectMin = collidablePosition - size/2,
                compareRectMax = collidablePosition + size/2;
        
        //Calculate the only change that matters
        if(otherScale.x >= 0)
        {
            // Per axis: if the scale keeps its sign after expectedChange, the result is the signed
            // gap from the growing edge to this rectangle's near side; otherwise it is minus the
            // scale, the change that shrinks that extent to zero. Example with zero
            // expectedChange: pivot (0,0), scale (2,1), this rectangle centred at (5,0) with size
            // (2,2) gives x = 4 - 2 = 2 and y = -1 - 1 = -2.
            if(otherScale.x + expectedChange.x >= 0)
            {
                retVal += Vector3.right * (compareRectMin.x - rectMax.x);
            }
            else
            {
                retVal += Vector3.left * otherScale.x;
            }
        }
        else if(otherScale.x <= 0)
        {
            // Only negative x scales get here, since a zero scale takes the branch above.
            if(otherScale.x + expectedChange.x < 0)
            {
                retVal += Vector3.left * (rectMin.x - compareRectMax.x);
            }
            else
            {
                retVal += Vector3.left * otherScale.x;
            }
        }


        if(otherScale.y >= 0)
        {
            if(otherScale.y + expectedChange.y >= 0)
            {
                retVal += Vector3.up * (compareRectMin.y - rectMax.y);
            }
            else
            {
                retVal += Vector3.down * otherScale.y;
            }
        }
        else if(otherScale.y <= 0)
        {
            if(otherScale.y + expectedChange.y < 0)
            {
                retVal += Vector3.down * (rectMin.y - compareRectMax.y);
            }
            else
            {
                retVal += Vector3.down * otherScale.y;
            }
        }
        return retVal;
    }

    public override float GetSmallestDistanceFromEdge(Vector3 pivot)
    {
        // Returns the squared distance from the pivot to the rectangle, zero inside it: centre
        // (0,0), size (2,2) and pivot (4,5) give 3*3 + 4*4 = 25.
        float xDiff = Mathf.Max(Mathf.Abs(collidablePosition.x - pivot.x) - size.x/2, 0);
        float yDiff = Mathf.Max(Mathf.Abs(collidablePosition.y - pivot.y) - size.y/2, 0);
        return xDiff * xDiff + yDiff * yDiff;
    }
}
