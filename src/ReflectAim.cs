/*
 * Draws an aiming line with a LineRenderer that predicts a bullet's path, including bounces. Each
 * LateUpdate reads the tracked direction. If it is non-zero, GetPoints circle-casts from the
 * current position using the reference bullet's collider radius and collision layers, reflects the
 * direction off each surface hit and collects the contact points, and SetPoints copies them into
 * the renderer. A zero direction hides the line. With useLockOn the direction at each step is bent
 * by the bullet's lock-on logic instead of only being normalized.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReflectAim : MonoBehaviour
{
    public DirectionalBehaviour tracking;
    public LineRenderer lineRenderer;
    public Bullet referenceBullet;
    public bool useLockOn = false;

    [Range(0, 5)]
    public int reflections = 1;
    public float noHitRange = 20;

    [HideInInspector]
    ContactFilter2D contactFilter2D;

    public float lastReflectVisualDist = 1f;

    RaycastHit2D[] hits = new RaycastHit2D[1]; 

    public float rotAdjust;
 
    void Awake()
    {
        if (!tracking)
        {
            tracking = GetComponent<DirectionalBehaviour>();
        }

        if (!lineRenderer)
        {
            lineRenderer = GetComponent<LineRenderer>();
        }

        if (!referenceBullet) { referenceBullet = GetComponentInParent<Bullet>(); }

        contactFilter2D = new ContactFilter2D();
        contactFilter2D.useLayerMask = true;

        // Uses the layers that the bullet collider's layer collides with in the 2D physics matrix,
        // so the preview hits what the bullet would.
        contactFilter2D.SetLayerMask(Physics2D.GetLayerCollisionMask(referenceBullet.bulletCollider.gameObject.layer));
    }

    void LateUpdate()
    {
        if (tracking.direction != Vector2.zero)
        {
            SetPoints(GetPoints());
        }
        else {
            lineRenderer.enabled = false;
        }
    }

    List<Vector2> GetPoints() {
        List<Vector2> points = new List<Vector2>();

        points.Add(transform.position);

        Vector2 direction = GetProcessedDirection(tracking.direction);

        // Runs at most reflections + 1 casts; e.g. reflections = 1 gives the start point plus up
        // to two more points, and the loop stops early after a point that did not count as a
        // bounce.
        for (int i = reflections; i >= 0; i--)
        {
            PointProperties hit = GetPoint(direction, points[points.Count-1]);

            points.Add(hit.hitPoint);

            // The reflection is computed before the break check; when no bounce happened the new
            // direction goes unused.
            direction = GetProcessedDirection(Vector2.Reflect(direction.normalized, hit.hitNormal));

            if (!hit.hit) { break; }
        }

        return points;
    }

    Vector2 GetProcessedDirection(Vector2 inputDirection) {

        if (useLockOn) {
            return referenceBullet.LockOnDirection(inputDirection, referenceBullet.lastPossessorTeam, 3f);
        }

        return inputDirection.normalized;
    }

    void SetPoints(List<Vector2> points)
    {
        lineRenderer.enabled = true;

        lineRenderer.positionCount = points.Count;

        for (int i = 0; i < points.Count; i++)
        {
            lineRenderer.SetPosition(i, points[i]);
        }
    }   

    GradientAlphaKey[] GenerateGradientAlphaKeys(float midPoint, float endPoint)
    {
        GradientAlphaKey startKey = new GradientAlphaKey(1, 0);
        GradientAlphaKey midKey = new GradientAlphaKey(1, midPoint);
        GradientAlphaKey endKey = new GradientAlphaKey(0, endPoint);
        return new GradientAlphaKey[] { startKey, midKey, endKey };
    }

    PointProperties GetPoint(Vector2 direction, Vector2 position)
    {
        PointProperties obj;

        // Casts a circle whose radius is the collider's horizontal half-extent, over unlimited
        // distance.
        RaycastHit2D hit = Physics2D.CircleCast(position, referenceBullet.bulletCollider.bounds.extents.x , direction, Mathf.Infinity, contactFilter2D.layerMask.value);

        if (hit)
        {
            Entity e = hit.rigidbody ? hit.rigidbody.GetComponentInChildren<Entity>() : null;

            // Hitting a body with an Entity among its children ends the path at the contact point
            // and marks it as no bounce, so the line stops on the target.
            if (e)
            {
                obj = new PointProperties(false, hit.point, hit.normal);
            }
            else
            {
                // A surface hit records the circle's centroid, where the bullet's center would be
                // at contact, so the next cast starts from there.
                obj = new PointProperties(true, hit.centroid, hit.normal);
            }
        }
        else
        {
            // With nothing hit, the line ends noHitRange units along the direction, with a zero
            // normal.
            obj = new PointProperties(false, position + direction.normalized * noHitRange, Vector2.zero);
        }

        return obj;
    }

    public struct PointProperties {
        public bool hit;
        public Vector2 hitPoint;
        public Vector2 hitNormal;

        public PointProperties(bool hit, Vector2 hitPoint, Vector2 hitNormal) {
            this.hit = hit;
            this.hitPoint = hitPoint;
            this.hitNormal = hitNormal;
        }
    }
}
