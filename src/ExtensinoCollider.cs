/*
 * Adds an edge collider to a line renderer's GameObject, with a new full-friction, zero-bounce
 * physics material.
 */
using UnityEngine;
public static class ExtensinoCollider
{
    public static void AddEdgeCollider(this LineRenderer lr)
    {
        EdgeCollider2D edge = lr.gameObject.AddComponent<EdgeCollider2D>();
        PhysicsMaterial2D mat = new PhysicsMaterial2D();
        mat.friction = 1f;
        mat.bounciness = 0f;
        edge.sharedMaterial = mat;
    }

}
