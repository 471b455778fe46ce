// The house's clues, haunted props, sound spots, scripted scares and triggers, as the level's scenes place them: the
// player walks to them, stares at them through the phone camera, carries things to them.
using System.Linq;
using Example.Scenes;
using Example.Scenes.Level;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ClueTests
    {
        #region Seen through the phone camera
        [Fact]
        public void ObservedClueShowsItsTextStopsTheOtherNarrationAndFades()
        {
            House.NightWithTheCamera();
            Transform diary = World.Find<ClueItemScript>("Diary").transform;
            Transform photo = World.Find<ClueItemScript>("Photograph").transform;
            AudioSource diaryText = diary.gameObject.GetComponentInChildren<AudioSource>(true);
            AudioSource photoText = photo.gameObject.GetComponentInChildren<AudioSource>(true);
            House.WalkTo(diary.position, 2.5f);
            House.Look(diary.position);

            Input.SetKey(KeyCode.Mouse1, true);
            Assert.True(EngineHost.RunUntil(() => diaryText.gameObject.activeInHierarchy, 3f));
            EngineHost.Run(0.5f);
            Assert.True(diaryText.isPlaying);
            Assert.Same(diaryText.GetComponent<FloatingTextScript>().narrativeAudio, diaryText.clip);
            Vector3 toCamera = GameManager.playerCamera.transform.position - diaryText.transform.position;
            Assert.True(Vector3.Angle(diaryText.transform.forward, toCamera) < 1f);

            // The photograph while the diary's text still shows: its own narration replaces the diary's
            House.Look(photo.position);
            Assert.True(EngineHost.RunUntil(() => photoText.gameObject.activeInHierarchy, 3f));
            Assert.True(photoText.isPlaying);
            Assert.True(diaryText.gameObject.activeInHierarchy);
            Assert.False(diaryText.isPlaying);

            // Looked away from, the texts fade and go
            Input.SetKey(KeyCode.Mouse1, false);
            EngineHost.Run(3.5f);
            Assert.False(diaryText.gameObject.activeInHierarchy);
            Assert.False(photoText.gameObject.activeInHierarchy);
            Assert.Equal(0, EngineHost.ExceptionCount);
        }
        #endregion
    }

    /// <summary>The player's ways about the house: the mouse turns the view, W walks, the buttons act.</summary>
    public static class House
    {
        /// <summary>The level's two scenes, loaded as the menu loads them, with the night's opening not yet played.</summary>
        public static void Load()
        {
            World.Reset();
            World.Load(GameScenes.Level[0]);
            SceneManager.LoadScene(GameScenes.Level[1], LoadSceneMode.Additive);
            EngineHost.Frame();
            EngineHost.Frame();
        }

        /// <summary>A Nightmare night whose first doll has been dropped on the circle: the phone's camera is unlocked.</summary>
        public static void NightWithTheCamera()
        {
            World.Reset();
            World.StartNight("Nightmare");
            GameObject doll = ItemSpawnManagerScript.instance.itemFindList[0];
            doll.transform.position = GameManager.GMSelf.nineSideGram.Candle[0].candleCollider.transform.position;
            Assert.True(EngineHost.RunUntil(() => GameManager.playerAnimation.phoneFunction.camera, 15f));
        }

        /// <summary>Turns the view to the point with one move of the mouse.</summary>
        public static void Look(Vector3 point)
        {
            Transform body = GameManager.playerObject.transform;
            Transform eyes = GameManager.playerCamera.transform;
            Vector3 to = point - eyes.position;
            float yaw = Mathf.DeltaAngle(body.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
            float pitch = Mathf.Atan2(to.y, Flat(to)) * Mathf.Rad2Deg + Mathf.DeltaAngle(0f, eyes.localEulerAngles.x);
            UnityStandardAssets.Characters.FirstPerson.MouseLook mouse = GameManager.fpsController.mouseLook;
            Input.MoveMouse(yaw / mouse.XSensitivity, pitch / mouse.YSensitivity);
            EngineHost.Frame();
        }

        /// <summary>Walks (W held, the view level) toward the point until it is this near.</summary>
        public static void WalkTo(Vector3 point, float within)
        {
            Vector3 eyes = GameManager.playerCamera.transform.position;
            Look(new Vector3(point.x, eyes.y, point.z));
            Input.SetKey(KeyCode.W, true);
            bool arrived = EngineHost.RunUntil(() => Flat(GameManager.playerObject.transform.position - point) <= within, 10f);
            Input.SetKey(KeyCode.W, false);
            EngineHost.Frame();
            Assert.True(arrived, "walked to " + point);
        }

        /// <summary>Walks into the walk-in trigger of the south row at this x, straight from z -6.</summary>
        public static void WalkIntoSouthRow(float x)
        {
            WalkTo(new Vector3(x, 0f, -6f), 0.3f);
            WalkTo(new Vector3(x, 0f, HouseClues.SouthRowZ), 0.3f);
        }

        public static float Flat(Vector3 v)
        {
            return Mathf.Sqrt(v.x * v.x + v.z * v.z);
        }
    }
}
