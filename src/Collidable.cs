/*
 * Base class for grid collision shapes, with a shared static list of every enabled instance. A
 * component joins the list in OnEnable and leaves it in OnDisable or OnDestroy. Subclasses supply
 * all the geometric tests. OnCollidableEnter raises onCollidableEnter for any subscribers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class Collidable : MonoBehaviour
{
    /// <summary>
    /// Membership follows enable state, so code that walks this list sees only enabled collidables.
    /// </summary>
    public static List<Collidable> collidables = new List<Collidable>();
    public bool blocker = false;
    public Vector3 offset = default(Vector3);
    protected Vector3 collidablePosition = default(Vector3);

    public event Action onCollidableEnter;

    void Awake()
    {
        // Computed once from the transform position plus offset, so changing offset after Awake
        // does not change this value here.
        collidablePosition = transform.position + offset;
    }

    void OnDisable()
    {
        collidables.Remove(this);
    }

    void OnEnable()
    {
        collidables.Add(this);
    }

    void OnDestroy()
    {
        // The component may already have been removed in OnDisable; List.Remove then just returns
        // false.
        collidables.Remove(this);
    }

    public abstract bool IsPointInside(Vector3 point);

    public abstract bool Colliding(Vector3 otherPosition, Vector3 otherScale);
    public abstract bool CollidingWithPivot(Vector3 otherPosition, Vector3 otherScale);

    public abstract Vector3 GetDistanceBeforeContact(Vector3 otherPosition, Vector3 otherScale, Vector3 expectedChange);
    public abstract Vector3 GetDistanceBeforeContactWithPivot(Vector3 otherPosition, Vector3 otherScale, Vector3 expectedChange);

    public abstract float GetSmallestDistanceFromEdge(Vector3 pivot);

    public void OnCollidableEnter()
    {
        if (onCollidableEnter != null)
        {
            onCollidableEnter();
        }
    }
}
