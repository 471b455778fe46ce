// Stand-in only (not a Unity API): the stand-in's navigation step, run every frame after Update.
using UnityEngine.AI;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void NavigationStep(float dt)
        {
            foreach (NavMeshAgent agent in AllComponents<NavMeshAgent>())
            {
                if (agent.running)
                {
                    agent.Step(dt);
                }
            }
        }
    }
}
