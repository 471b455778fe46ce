// Host part (not a game class): the events of the demon's walk and run clips, a footprint at each step
// (FootprintGeneratorManager.SpawnLeftFootprint, then SpawnRightFootprint). The stand-in animator plays no clips, so
// this calls them in turn, a stride apart, while the "speed" the demon gives its animator says it walks.
using UnityEngine;

namespace Example.Scenes.Level
{
    public class DemonWalkClipEvent : MonoBehaviour
    {
        public float stride = 0.5f;

        static readonly int Speed = Animator.StringToHash("speed");
        Animator animator;
        FootprintGeneratorManager feet;
        float stepTime;
        bool leftFoot = true;

        void Awake()
        {
            animator = GetComponent<Animator>();
            feet = GetComponent<FootprintGeneratorManager>();
        }

        void Update()
        {
            if (animator.GetFloat(Speed) < 0.1f)
            {
                stepTime = 0f;
                return;
            }
            stepTime += Time.deltaTime;
            if (stepTime >= stride)
            {
                stepTime = 0f;
                if (leftFoot)
                {
                    feet.SpawnLeftFootprint();
                }
                else
                {
                    feet.SpawnRightFootprint();
                }
                leftFoot = !leftFoot;
            }
        }
    }
}
