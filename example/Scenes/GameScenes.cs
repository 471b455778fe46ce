// The scenes of the game, as the host registers them: each name the code loads has a builder that creates the
// objects the scene holds.
using UnityEngine;

namespace Example.Scenes
{
    public static class GameScenes
    {
        public const string MainMenu = "Main Menu";
        public const string Demo = "RoomDemo";
        public static readonly string[] Level = { "Main Gameplay", "Main Gameplay Environment" };

        public static void RegisterAll()
        {
            EngineHost.RegisterScene(MainMenu, MainMenuScene.Build);
            foreach (string level in Level)
            {
                EngineHost.RegisterScene(level, () => { });
            }
            EngineHost.RegisterScene(Demo, () => { });
        }
    }
}
