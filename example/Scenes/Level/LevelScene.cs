// The level ("Main Gameplay"): the game manager first (its Awake runs first, setting the statics the others read),
// then the player, the managers, the ritual, the spirit pools and the cheat mode. "Main Gameplay Environment" holds
// the house itself.
namespace Example.Scenes.Level
{
    public static class LevelScene
    {
        public static void Build()
        {
            Level level = new Level();
            ManagersBuilder.BuildGameManager(level);
            PlayerBuilder.Build(level);
            ManagersBuilder.Build(level);
            RitualBuilder.Build(level);
            SpiritPools.Build(level);
            CheatModeBuilder.Build(level);
            HouseClues.Build(level);
        }

        public static void BuildEnvironment()
        {
            HouseBuilder.Build();
            HouseClues.BuildEnvironment();
        }
    }
}
