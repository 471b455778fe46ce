// The level's cheat mode: F11 flies a free camera with the night paused; the keypad spawns each spirit from its pool
// and restarts the demon.
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class CheatModeBuilder
    {
        /// <summary>Made after the spirit pools, which it spawns from.</summary>
        public static void Build(Level level)
        {
            GameManager gm = level.gameManager;
            CheatModeBehaviour cheat = SceneKit.Add<CheatModeBehaviour>("Cheat Mode");
            cheat.cheatModeCamera = SceneKit.Add<Camera>("Cheat Mode Camera", cheat.transform, false).gameObject;
            cheat.awakeningPool = gm.pool_awakening.GetComponent<AwakeningSpiritPoolScript>();
            cheat.peekabooPool = gm.pool_peekaboo.GetComponent<PeekabooPoolScript>();
            cheat.followingPool = gm.pool_Following.GetComponent<FollowingSpiritPoolScript>();
            cheat.tauntingPool = gm.pool_Taunting.GetComponent<TauntingSpiritPoolScript>();
            cheat.wanderingPool = gm.pool_Wandering.GetComponent<WanderGhostPoolScript>();
            cheat.chasingPool = gm.pool_Chasing.GetComponent<ChasingGhostPoolScript>();
            cheat.demonPool = gm.pool_Demon.GetComponent<DemonPoolScript>();
            cheat.hnsPool = gm.pool_HideAndSeek.GetComponent<HideNSeekPoolScript>();
        }
    }
}
