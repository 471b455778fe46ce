// Stand-in for Unity Standard Assets' RigidbodyFirstPersonController as this game changed it: the move axes set
// the body's velocity at the MovementSettings speeds (run with stamina, bravery slowdowns, jade bonus, locks) while
// it stands on something, and MouseLook turns body and camera.
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [RequireComponent(typeof(Rigidbody), typeof(CapsuleCollider))]
    public class RigidbodyFirstPersonController : MonoBehaviour
    {
        [Serializable]
        public class MovementSettings
        {
            public float ForwardSpeed = 8f;
            public float BackwardSpeed = 4f;
            public float StrafeSpeed = 4f;
            public float RunMultiplier = 2f;
            public KeyCode RunKey = KeyCode.LeftShift;
            [Header("Run stamina (seconds of running)")]
            public float MaxRunStamina = 5f;
            public float StaminaRestorePerSecond = 1f;
            [HideInInspector] public float CurrentRunStamina = 5f;
            // Game additions: speed taken off by a low bravery, added by the jade picked up
            [HideInInspector] public float movementSpeedSlowdownValue;
            [HideInInspector] public float backMoveSpeedSlowDownValue;
            [HideInInspector] public float totalSpeedByJade;
            internal float CurrentTargetSpeed;

            bool m_Running;
            bool exhausted;
            bool runLockWhenHoldItem;
            bool onStairs;
            bool onTerrain;

            public bool Running
            {
                get { return m_Running; }
            }

            public float HalfStaminaValue
            {
                get { return MaxRunStamina / 2f; }
            }

            // On stairs or terrain the body touches ground its short downward check can miss between steps
            internal bool OnStairsOrTerrain
            {
                get { return onStairs || onTerrain; }
            }

            public void PlayerOnStairs(bool on)
            {
                onStairs = on;
            }

            public void PlayerOnTerrains(bool on)
            {
                onTerrain = on;
            }

            public void SetRunLockWhenHoldItem(bool locked)
            {
                runLockWhenHoldItem = locked;
            }

            public void RunStamniaRestore()
            {
                CurrentRunStamina = MaxRunStamina;
                exhausted = false;
            }

            public void UpdateDesiredTargetSpeed(Vector2 input)
            {
                if (input == Vector2.zero)
                {
                    m_Running = false;
                    return;
                }
                float speed = 0f;
                if (input.x != 0f)
                {
                    // Strafing loses the same share of speed as walking forward
                    speed = StrafeSpeed * (ForwardSpeed > 0f ? 1f - movementSpeedSlowdownValue / ForwardSpeed : 1f);
                }
                if (input.y < 0f)
                {
                    speed = BackwardSpeed - backMoveSpeedSlowDownValue;
                }
                if (input.y > 0f)
                {
                    speed = ForwardSpeed - movementSpeedSlowdownValue;
                }
                speed += totalSpeedByJade;
                // RunMultiplier 1 is how the game takes the run away
                m_Running = Input.GetKey(RunKey) && RunMultiplier > 1f && !runLockWhenHoldItem && !exhausted;
                if (m_Running)
                {
                    speed *= RunMultiplier;
                }
                CurrentTargetSpeed = Mathf.Max(0f, speed);
            }

            /// <summary>Running drains the stamina; once spent, running waits until half of it is back.</summary>
            internal void UpdateStamina(float dt)
            {
                if (m_Running)
                {
                    CurrentRunStamina = Mathf.Max(0f, CurrentRunStamina - dt);
                    if (CurrentRunStamina == 0f)
                    {
                        exhausted = true;
                        m_Running = false;
                    }
                    return;
                }
                CurrentRunStamina = Mathf.Min(MaxRunStamina, CurrentRunStamina + StaminaRestorePerSecond * dt);
                if (exhausted && CurrentRunStamina >= HalfStaminaValue)
                {
                    exhausted = false;
                }
            }

            internal void StopRunning()
            {
                m_Running = false;
            }
        }

        public Camera cam;
        public MovementSettings movementSettings = new MovementSettings();
        public MouseLook mouseLook = new MouseLook();
        const float groundCheckDistance = 0.1f;

        Rigidbody m_RigidBody;
        CapsuleCollider m_Capsule;
        bool mouseLocked;
        bool controlLocked;
        bool movementEnabled = true;

        // Private in Standard Assets; the game reads it
        public bool m_IsGrounded { get; private set; }

        // The original keeps the body's drag at 5 while it stands: switched off mid-walk, the body slows to a stop
        void OnDisable()
        {
            if (m_RigidBody != null && m_IsGrounded)
            {
                m_RigidBody.drag = 5f;
            }
        }

        void OnEnable()
        {
            if (m_RigidBody != null)
            {
                m_RigidBody.drag = 0f;
            }
        }

        void Start()
        {
            m_RigidBody = GetComponent<Rigidbody>();
            m_Capsule = GetComponent<CapsuleCollider>();
            mouseLook.Init(transform, cam.transform);
        }

        /// <summary>Game addition: while locked the mouse no longer turns the view.</summary>
        public void LockMouse(bool locked)
        {
            mouseLocked = locked;
        }

        /// <summary>Game addition: while locked (an animated action) the controller leaves the body alone; the view still turns.</summary>
        public void LockControlExceptMouse(bool locked)
        {
            controlLocked = locked;
        }

        /// <summary>Game addition: the player may walk or not.</summary>
        public void SetMovement(bool canMove)
        {
            movementEnabled = canMove;
        }

        void Update()
        {
            if (!mouseLocked)
            {
                RotateView();
            }
        }

        void RotateView()
        {
            // No looking around while the game is paused
            if (Mathf.Abs(Time.timeScale) < float.Epsilon)
            {
                return;
            }
            float oldYRotation = transform.eulerAngles.y;
            mouseLook.LookRotation(transform, cam.transform);
            if (m_IsGrounded && !m_RigidBody.isKinematic)
            {
                // The velocity turns with the body
                Quaternion velRotation = Quaternion.AngleAxis(transform.eulerAngles.y - oldYRotation, Vector3.up);
                m_RigidBody.velocity = velRotation * m_RigidBody.velocity;
            }
        }

        /// <summary>
        /// Standard Assets also reads the Jump button and moves the body with impulse forces,
        /// scaled by slope and given only while it is below the target speed. This stub sets the
        /// velocity directly and never jumps.
        /// </summary>
        void FixedUpdate()
        {
            if (controlLocked)
            {
                movementSettings.StopRunning();
                movementSettings.UpdateStamina(Time.fixedDeltaTime);
                return;
            }
            GroundCheck();
            Vector2 input = movementEnabled ? new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")) : Vector2.zero;
            movementSettings.UpdateDesiredTargetSpeed(input);
            movementSettings.UpdateStamina(Time.fixedDeltaTime);
            if (!m_IsGrounded || m_RigidBody.isKinematic)
            {
                return;
            }
            Vector3 desiredMove = Vector3.zero;
            if (input != Vector2.zero)
            {
                desiredMove = Vector3.ProjectOnPlane(transform.forward * input.y + transform.right * input.x, Vector3.up).normalized;
                desiredMove *= movementSettings.CurrentTargetSpeed;
            }
            // Standing still stops the body at once, as the grounded drag of the original does within a few steps
            m_RigidBody.velocity = new Vector3(desiredMove.x, m_RigidBody.velocity.y, desiredMove.z);
        }

        /// <summary>Grounded when the capsule's foot rests on the floor (y = 0) or on a collider just below it.</summary>
        void GroundCheck()
        {
            if (movementSettings.OnStairsOrTerrain)
            {
                m_IsGrounded = true;
                return;
            }
            if (!m_Capsule.enabled)
            {
                return;
            }
            Bounds bounds = m_Capsule.bounds;
            // A foot at y = 0 counts as ground even with no collider there. Unity physics has no
            // built-in floor.
            if (Mathf.Abs(bounds.min.y) <= groundCheckDistance)
            {
                m_IsGrounded = true;
                return;
            }
            m_IsGrounded = false;
            // Standard Assets sweeps a sphere of about the capsule's radius. This single ray down
            // the middle finds no ground that lies only under the capsule's rim.
            foreach (RaycastHit hit in Physics.RaycastAll(new Ray(bounds.center, Vector3.down), bounds.extents.y + groundCheckDistance, ~0))
            {
                if (!hit.collider.isTrigger && hit.collider.GetComponentInParent<RigidbodyFirstPersonController>() != this)
                {
                    m_IsGrounded = true;
                    return;
                }
            }
        }
    }
}
