// Stand-in for Unity's NavMeshAgent: each frame the agent walks straight to its destination at its speed (no
// acceleration or braking), facing the way it walks, until it is within the stopping distance. Like Unity, the
// path calls log an error on an agent that is disabled or inactive (not "placed on a NavMesh").
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 destinationValue;
        bool hasPath;
        bool stopped;
        Vector3 velocityValue;

        public float speed = 3.5f;
        /// <summary>
        /// Kept but never read: Step moves at full speed with no acceleration or braking.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool autoBraking = true;

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool pathPending
        {
            // Always false here. In Unity a path may stay pending for some frames after
            // SetDestination.
            get { return false; }
        }

        /// <summary>The destination; the agent's position when it has no path, infinity when off the mesh.</summary>
        public Vector3 destination
        {
            get { return !isOnNavMesh ? Vector3.positiveInfinity : hasPath ? destinationValue : transform.position; }
            set { SetDestination(value); }
        }

        public bool isStopped
        {
            get { return OnNavMesh("isStopped") && stopped; }
            set
            {
                if (OnNavMesh("isStopped"))
                {
                    stopped = value;
                }
            }
        }

        public float remainingDistance
        {
            get { return OnNavMesh("GetRemainingDistance") && hasPath ? Vector3.Distance(transform.position, destinationValue) : 0f; }
        }

        public Vector3 velocity
        {
            get { return velocityValue; }
            set { velocityValue = value; }
        }

        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (hasPath)
                {
                    NavMesh.CalculatePath(transform.position, destinationValue, NavMesh.AllAreas, p);
                }
                return p;
            }
            set { SetPath(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!OnNavMesh("SetDestination"))
            {
                return false;
            }
            // Any point is taken as it is. Unity uses the nearest reachable point on the NavMesh.
            destinationValue = target;
            hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!OnNavMesh("SetPath") || path.status == NavMeshPathStatus.PathInvalid || path.corners.Length == 0)
            {
                return false;
            }
            return SetDestination(path.corners[path.corners.Length - 1]);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return OnNavMesh("CalculatePath") && NavMesh.CalculatePath(transform.position, targetPosition, NavMesh.AllAreas, path);
        }

        public void Move(Vector3 offset)
        {
            if (OnNavMesh("Move"))
            {
                transform.position += offset;
            }
        }

        /// <summary>Puts the agent there and clears its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            if (!isOnNavMesh)
            {
                return false;
            }
            transform.position = newPosition;
            hasPath = false;
            velocityValue = Vector3.zero;
            return true;
        }

        bool OnNavMesh(string member)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"" + member + "\" can only be called on an active agent that has been placed on a NavMesh.");
            }
            return isOnNavMesh;
        }

        // A disabled agent loses its path and its stop, as in Unity: both are held by its place on the NavMesh (the
        // calls above log an error off it), which it is given afresh once enabled again
        internal override void EngineDisable()
        {
            hasPath = false;
            stopped = false;
            velocityValue = Vector3.zero;
        }

        /// <summary>One frame of walking (EngineHost.NavigationStep).</summary>
        internal void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            Vector3 to = destinationValue - transform.position;
            float distance = to.magnitude;
            if (!hasPath || stopped || distance <= stoppingDistance || distance < 1e-4f)
            {
                velocityValue = Vector3.zero;
                return;
            }
            Vector3 direction = to / distance;
            float step = Mathf.Min(speed * dt, distance);
            transform.position += direction * step;
            velocityValue = direction * (step / dt);
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (flat.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
