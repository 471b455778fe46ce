// The "Main Menu" scene: the menu script with its loading audio and slider, the two button groups wired to its
// methods as the scene's onClick entries are, the environment cameras, and the multi-scene loader of the level.
using NORMELOR_Kit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class MainMenuScene
    {
        public static void Build()
        {
            MenuEnvironmentScript environment = SceneKit.Add<MenuEnvironmentScript>("Menu Environment");
            environment.beforeIntroCamera = MenuCamera("Before Intro Camera");
            environment.beforeIntroCameraActiveObject = SceneKit.New("Before Intro Props", null, false);
            environment.afterIntroCamera = MenuCamera("After Intro Camera");
            environment.endIntroCamera = MenuCamera("End Intro Camera");

            MultiSceneLoading loader = SceneKit.Add<MultiSceneLoading>("Multi Scene Loader");
            loader.sceneNames.AddRange(GameScenes.Level);

            MainMenuScript menu = SceneKit.Add<MainMenuScript>("Main Menu");
            menu.mutlSceneLoadingObject = loader;
            menu.loading_StartClip = SceneKit.Clip("Loading_Start", 1.5f);
            menu.loading_LoopClip = SceneKit.Clip("Loading_Loop", 4f);
            menu.loading_EndClip = SceneKit.Clip("Loading_End", 2f);
            menu.loading_AudioSource = SceneKit.Add<AudioSource>("Loading Audio", menu.transform);
            menu.loading_AudioSource.playOnAwake = false;

            Transform canvas = SceneKit.New("Canvas").transform;
            menu.ui_Loading_Slider = SceneKit.Add<Slider>("Loading Slider", canvas);

            GameObject prequalOnly = SceneKit.New("Prequal Only Buttons", canvas, false);
            Button(prequalOnly.transform, "Play Prequal", menu.PlayDemoButton);
            Button(prequalOnly.transform, "Quit Game", menu.Quit);
            menu.prequalOnlyButtonGroup = prequalOnly;

            GameObject fullGame = SceneKit.New("Prequal And Game Buttons", canvas);
            Button(fullGame.transform, "Easy", () => menu.PlayButton(1));
            Button(fullGame.transform, "Normal", () => menu.PlayButton(2));
            Button(fullGame.transform, "Hard", () => menu.PlayButton(3));
            Button(fullGame.transform, "Nightmare", () => menu.PlayButton(4));
            menu.continueGameButton = Button(fullGame.transform, "Continue", menu.ContinueGame);
            menu.continueGameButtonText = SceneKit.Add<Text>("Text", menu.continueGameButton.transform);
            menu.continueGameButtonText.text = "Continue";
            Button(fullGame.transform, "Prequal", menu.PlayDemoButton);
            Button(fullGame.transform, "Quit", menu.Quit);
            menu.prequalWithAcutalGameButtonGroup = fullGame;

            SceneKit.Add<SteamManager>("SteamManager");
        }

        static GameObject MenuCamera(string name)
        {
            Camera camera = SceneKit.Add<Camera>(name, null, false);
            camera.tag = "MainCamera";
            return camera.gameObject;
        }

        static Button Button(Transform group, string name, UnityAction onClick)
        {
            Button button = SceneKit.Add<Button>(name, group);
            button.onClick.AddPersistentListener(onClick);
            return button;
        }
    }
}
