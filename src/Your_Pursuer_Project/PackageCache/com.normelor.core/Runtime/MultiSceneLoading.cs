using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace NORMELOR_Kit
{
    public class MultiSceneLoading : MonoBehaviour
    {
        public delegate void FinishLoadCallBack();

        [Header("Scenes")]
        public List<string> sceneNames;     //First one replaces the current scene, the rest are added to it

        [Header("UI")]
        public Slider ui_LoadingbarSlider;

        public FinishLoadCallBack finishLoadCallBack;

        public void StartLoad()
        {
            DontDestroyOnLoad(gameObject);      //Keep loading while the first scene replaces this one
            StartCoroutine(LoadingCoroutine());
        }

        IEnumerator LoadingCoroutine()
        {
            List<AsyncOperation> operations = new List<AsyncOperation>();
            for (int i = 0; i < sceneNames.Count; i++)
            {
                // At least one name is needed, since operations[0] is read. The first scene
                // replaces the loaded scenes and the rest are added.
                AsyncOperation operation = SceneManager.LoadSceneAsync(sceneNames[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
                operation.allowSceneActivation = false;
                operations.Add(operation);
            }

            //Loading: the slider shows the mean progress; the first scene waits at 0.9 until activation, and the
            //others, queued behind it, only load once it is active
            bool loaded = false;
            while (!loaded)
            {
                float progress = 0f;
                // An operation held by allowSceneActivation = false stops at 0.9.
                loaded = operations[0].progress >= 0.9f;
                foreach (AsyncOperation operation in operations)
                {
                    // The slider shows the mean. Three scenes with the first at 0.9 show 0.3.
                    progress += operation.progress / operations.Count;
                }
                if (ui_LoadingbarSlider != null)
                {
                    ui_LoadingbarSlider.value = progress;
                }
                yield return null;
            }

            if (ui_LoadingbarSlider != null)
            {
                ui_LoadingbarSlider.value = 1f;
            }
            // This runs before any scene activates.
            if (finishLoadCallBack != null)
            {
                finishLoadCallBack();
            }

            foreach (AsyncOperation operation in operations)
            {
                operation.allowSceneActivation = true;
            }
            // DontDestroyOnLoad kept this object through the switch, so it waits for the last
            // scene and then removes itself.
            yield return operations[operations.Count - 1];
            Destroy(gameObject);
        }
    }
}
