// The level ("Main Gameplay"): the game manager first (its Awake runs first, setting the statics the others read),
// then the player, the managers and the spirit pools. "Main Gameplay Environment" holds the house itself.
using UnityEngine;

namespace Example.Scenes.Level
{
    public static class LevelScene
    {
        public static void Build()
        {
            Level level = new Level();
            level.gameManager = SceneKit.Add<GameManager>("Game Manager");
            SpiritPools.Build(level);
        }

        public static void BuildEnvironment()
        {
        }
    }
}
