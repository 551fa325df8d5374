// Stand-in for the A* Pathfinding Project: an AIPath-like mover that walks its transform straight toward its
// destination each frame (no graphs, no path search) and reports arrival. Not the vendor's code.
using System;
using UnityEngine;

namespace Pathfinding
{
    // Movement runs from EngineHost.FrameUpdate (after every Update), not from an Update message, so a
    // subclass that declares its own Update does not stop it.
    public class AIPath : MonoBehaviour
    {
        public float maxSpeed = 1f;
        public float endReachedDistance = 0.2f;
        public float rotationSpeed = 360f;
        public bool enableRotation = true;
        public bool canMove = true;
        public bool canSearch = true;

        Vector3 dest = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        Vector3 pathEnd;
        bool hasPath;

        public AIPath() { Hook(); }

        public Vector3 destination { get => dest; set => dest = value; }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public bool reachedEndOfPath { get; private set; }
        public bool hasDestination => IsFinite(dest);
        public bool reachedDestination => hasDestination && (dest - transform.position).magnitude <= endReachedDistance;
        public float remainingDistance => hasPath ? (pathEnd - transform.position).magnitude : float.PositiveInfinity;

        // Called once each time the end of the current path is reached while moving.
        public virtual void OnTargetReached() { }

        // The straight line to the destination is the path.
        public void SearchPath()
        {
            hasPath = hasDestination;
            if (hasPath) pathEnd = dest;
        }

        void Step(float dt)
        {
            if (canSearch) SearchPath();
            if (!canMove || isStopped || !hasPath)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = pathEnd - pos;
            float dist = to.magnitude;
            if (dist > endReachedDistance)
            {
                Vector3 dir = to / dist;
                float step = Mathf.Min(maxSpeed * dt, dist);
                transform.position = pos + dir * step;
                velocity = dt > 0f ? dir * (step / dt) : Vector3.zero;
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (enableRotation && flat.sqrMagnitude > 1e-6f)
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), rotationSpeed * dt);
                dist = (pathEnd - transform.position).magnitude;
            }
            else velocity = Vector3.zero;

            bool reached = dist <= endReachedDistance;
            bool arrived = reached && !reachedEndOfPath;
            reachedEndOfPath = reached;
            if (arrived) OnTargetReached();
        }

        static bool IsFinite(Vector3 v) => float.IsFinite(v.x) && float.IsFinite(v.y) && float.IsFinite(v.z);

        static void Hook()
        {
            EngineHost.FrameUpdate -= StepAll;
            EngineHost.FrameUpdate += StepAll;
        }

        static void StepAll()
        {
            foreach (var ai in FindObjectsOfType<AIPath>())
            {
                if (ai == null || !ai.isActiveAndEnabled) continue;
                try { ai.Step(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
        AIPath ai;

        void Update()
        {
            if (ai == null) ai = GetComponent<AIPath>();
            if (ai != null && target != null) ai.destination = target.position;
        }
    }
}
