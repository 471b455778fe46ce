// Stand-in for Unity's Cloth: nothing is simulated; it holds the colliders it would wrap around and its flag.
namespace UnityEngine
{
    public class Cloth : Component
    {
        public bool enabled = true;
        public CapsuleCollider[] capsuleColliders;
    }
}
