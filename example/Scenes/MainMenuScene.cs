// The "Main Menu" scene: the menu script with its loading audio and slider, the two button groups wired to its
// methods as the scene's onClick entries are, the environment cameras and the graphics configured on them, the
// multi-scene loader of the level, the settings panel (the same as the pause menu's), the version label, analytics
// and the gamepad's pointer over the menu's canvas.
using Example.Scenes.Level;
using NORMELOR_Kit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Example.Scenes
{
    public static class MainMenuScene
    {
        /// <summary>
        /// The order matters where a later step reads an earlier one: the graphics config needs the
        /// three intro cameras, and the pointer needs the canvas's raycaster.
        /// </summary>
        public static void Build()
        {
            MenuEnvironmentScript environment = SceneKit.Add<MenuEnvironmentScript>("Menu Environment");
            environment.beforeIntroCamera = MenuCamera("Before Intro Camera");
            environment.beforeIntroCameraActiveObject = SceneKit.New("Before Intro Props", null, false);
            environment.afterIntroCamera = MenuCamera("After Intro Camera");
            environment.endIntroCamera = MenuCamera("End Intro Camera");
            // Its Start, and Apply in the settings, configure the image effects of the menu's cameras
            GameGraphicConfigScript graphics = SceneKit.Add<GameGraphicConfigScript>("Game Graphic Config");
            // Only these three cameras are listed, so a camera added to the menu later gets no
            // image-effect settings unless it is added here.
            graphics.allCamerasInScene = new[] { environment.beforeIntroCamera, environment.afterIntroCamera, environment.endIntroCamera };

            MultiSceneLoading loader = SceneKit.Add<MultiSceneLoading>("Multi Scene Loader");
            // The loader gets every scene name of the level set, so starting a game loads them
            // together.
            loader.sceneNames.AddRange(GameScenes.Level);

            MainMenuScript menu = SceneKit.Add<MainMenuScript>("Main Menu");
            menu.mutlSceneLoadingObject = loader;
            menu.loading_StartClip = SceneKit.Clip("Loading_Start", 1.5f);
            menu.loading_LoopClip = SceneKit.Clip("Loading_Loop", 4f);
            menu.loading_EndClip = SceneKit.Clip("Loading_End", 2f);
            menu.loading_AudioSource = SceneKit.Add<AudioSource>("Loading Audio", menu.transform);
            // The source plays only when the menu starts one of the three loading clips, not as
            // the scene loads.
            menu.loading_AudioSource.playOnAwake = false;

            // The GraphicRaycaster made here is the one given to the gamepad pointer, so the
            // cursor can hit this canvas's buttons.
            GameObject canvasObject = new GameObject("Canvas", typeof(RectTransform), typeof(GraphicRaycaster));
            Transform canvas = canvasObject.transform;
            // Without an EventSystem and an input module, no button on the canvas receives clicks.
            SceneKit.Add<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
            menu.ui_Loading_Slider = SceneKit.Add<Slider>("Loading Slider", canvas);

            // The settings panel hides the menu's buttons while it shows
            GameObject buttons = SceneKit.New("Menu Buttons", canvas);
            SettingScript settings = SceneKit.Add<SettingScript>("Settings", canvas);
            GameObject panel = SceneKit.New("Settings Panel", settings.transform, false);
            // One action is shared by both "Setting" buttons, so both open the same panel.
            UnityAction openSettings = () => panel.SetActive(true);
            ManagersBuilder.Settings(settings, panel.transform, buttons, graphics.Apply, null);

            // This group starts inactive and the full-game group starts active; both are handed to
            // the menu as its two button groups.
            GameObject prequalOnly = SceneKit.New("Prequal Only Buttons", buttons.transform, false);
            Button(prequalOnly.transform, "Play Prequal", menu.PlayDemoButton);
            // Two persistent listeners, run in order: hide the menu's buttons, then show the
            // panel.
            Button(prequalOnly.transform, "Setting", () => buttons.SetActive(false), openSettings);
            Button(prequalOnly.transform, "Quit Game", menu.Quit);
            SceneKit.Column(prequalOnly.transform, 140f);
            menu.prequalOnlyButtonGroup = prequalOnly;

            GameObject fullGame = SceneKit.New("Prequal And Game Buttons", buttons.transform);
            // Difficulty goes to the menu as 1 to 4, from Easy to Nightmare.
            Button(fullGame.transform, "Easy", () => menu.PlayButton(1));
            Button(fullGame.transform, "Normal", () => menu.PlayButton(2));
            Button(fullGame.transform, "Hard", () => menu.PlayButton(3));
            Button(fullGame.transform, "Nightmare", () => menu.PlayButton(4));
            // The button and its label are kept on the menu so both can be changed at runtime.
            menu.continueGameButton = Button(fullGame.transform, "Continue", menu.ContinueGame);
            menu.continueGameButtonText = SceneKit.Add<Text>("Text", menu.continueGameButton.transform);
            menu.continueGameButtonText.text = "Continue";
            Button(fullGame.transform, "Prequal", menu.PlayDemoButton);
            Button(fullGame.transform, "Setting", () => buttons.SetActive(false), openSettings);
            Button(fullGame.transform, "Quit", menu.Quit);
            SceneKit.Column(fullGame.transform, 140f);
            menu.prequalWithAcutalGameButtonGroup = fullGame;

            // The version label: a line more for the review, free and development packages
            Text version = LevelKit.Label("Version", canvas, "Version 1.0");
            // The check writes into the same label it is attached to.
            version.gameObject.AddComponent<SteamUserOwnPackageCheck>().versionText = version;
            SceneKit.Add<AnalyticsScript>("Analytics");
            // The pointer is the canvas's last child, so it draws above the slider, buttons and
            // settings.
            Pointer(canvas, canvasObject.GetComponent<GraphicRaycaster>());

            SceneKit.Add<SteamManager>("SteamManager");
        }

        /// <summary>The gamepad's virtual cursor, starting at the canvas's centre; it points at what the raycasters'
        /// canvases show, and its own image is no raycast target.</summary>
        public static PointerScript Pointer(Transform parent, GraphicRaycaster raycaster)
        {
            GameObject cursor = SceneKit.Widget("Pointer", parent);
            cursor.GetComponent<Image>().raycastTarget = false;
            PointerScript pointer = cursor.AddComponent<PointerScript>();
            // The field is named by a string here, so the compiler does not check that name.
            LevelKit.Set(pointer, "rTransform", cursor.transform);
            pointer.graphicRaycasters.Add(raycaster);
            return pointer;
        }

        /// <summary>
        /// Each intro camera starts inactive and carries the post-processing and Beautify
        /// components that the graphics config drives.
        /// </summary>
        static GameObject MenuCamera(string name)
        {
            Camera camera = SceneKit.Add<Camera>(name, null, false);
            // Tagged so that Camera.main finds whichever intro camera is active.
            camera.tag = "MainCamera";
            camera.gameObject.AddComponent<PostProcessLayer>();
            camera.gameObject.AddComponent<BeautifyEffect.Beautify>();
            return camera.gameObject;
        }

        /// <summary>
        /// Each action becomes a persistent onClick listener, in the order given; with no actions
        /// the button does nothing.
        /// </summary>
        static Button Button(Transform group, string name, params UnityAction[] onClick)
        {
            Button button = SceneKit.Widget(name, group).AddComponent<Button>();
            foreach (UnityAction call in onClick)
            {
                button.onClick.AddPersistentListener(call);
            }
            return button;
        }
    }
}
