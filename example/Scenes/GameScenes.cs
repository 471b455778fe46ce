// The scenes of the game, as the host registers them: each name the code loads has a builder that creates the
// objects the scene holds.
using UnityEngine;

namespace Example.Scenes
{
    public static class GameScenes
    {
        public const string MainMenu = "Main Menu";
        public const string Demo = "RoomDemo";
        public const string PrequalEnd = "Prequal End Loading Scene";
        public static readonly string[] Level = { "Main Gameplay", "Main Gameplay Environment" };

        public static void RegisterAll()
        {
            EngineHost.RegisterScene(MainMenu, MainMenuScene.Build);
            EngineHost.RegisterScene(Level[0], Scenes.Level.LevelScene.Build);
            EngineHost.RegisterScene(Level[1], Scenes.Level.LevelScene.BuildEnvironment);
            EngineHost.RegisterScene(Demo, DemoScene.Build);
            EngineHost.RegisterScene(PrequalEnd, DemoScene.BuildPrequalEnd);
        }
    }
}
