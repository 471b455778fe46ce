/*
 * Shows or hides a spirit model's renderers and moves their objects between a named target layer
 * and the layers they had when first recorded. Initialize is lazy: Awake calls it, and so does
 * every public method, so a call that arrives before Awake still sees the renderers. It fills two
 * parallel lists with each renderer's object, taken once, and that object's starting layer.
 * ChangeBackOriginalLayer restores those layers by index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows/hides the spirit model and moves it between its own layers (eg: seen only through the phone camera)
/// and a target layer (eg: seen by the player's eye when it catches the player).
/// </summary>
[AddComponentMenu("Project/Spirit/Layer Changer")]
public class LayerChanger : MonoBehaviour
{
    [Header("Target Layer")]
    [Tooltip("Layer the spirit model moves to on ChangeToTargetLayer")]
    public string targetLayerName = "Default";

    [Header("Spirit Model")]
    [Tooltip("Renderers to show/hide and to change layer. Blank = every renderer under this object")]
    public Renderer[] spiritRenderers;

    private List<GameObject> layerObjects = new List<GameObject>();
    private List<int> originalLayers = new List<int>();
    /// <summary>
    /// Makes Initialize run once, so later edits to spiritRenderers do not change the recorded
    /// objects or layers.
    /// </summary>
    private bool initialized;

    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        if (initialized)
            return;
        initialized = true;

        if (spiritRenderers == null || spiritRenderers.Length == 0)
        {
            // Passing true also finds renderers on inactive children, so a model that starts
            // hidden is still picked up.
            spiritRenderers = GetComponentsInChildren<Renderer>(true);
        }

        // record the layers the model has at start
        foreach (Renderer spiritRenderer in spiritRenderers)
        {
            // Skipping an object already listed keeps one layer entry per object, even when it
            // holds several renderers, so both lists stay aligned by index.
            if (spiritRenderer == null || layerObjects.Contains(spiritRenderer.gameObject))
                continue;
            layerObjects.Add(spiritRenderer.gameObject);
            originalLayers.Add(spiritRenderer.gameObject.layer);
        }
    }

    #region Show / Hide
    public void ActiveObject()
    {
        SetRenderersEnabled(true);
    }

    public void DeactiveObject()
    {
        SetRenderersEnabled(false);
    }

    private void SetRenderersEnabled(bool status)
    {
        Initialize();
        foreach (Renderer spiritRenderer in spiritRenderers)
        {
            if (spiritRenderer != null)
                spiritRenderer.enabled = status;
        }
    }
    #endregion

    #region Layer
    public void ChangeToTargetLayer()
    {
        Initialize();
        int targetLayer = LayerMask.NameToLayer(targetLayerName);
        // NameToLayer returns -1 for an unknown name, and then no object changes layer.
        if (targetLayer < 0)
        {
            Debug.LogError($"{gameObject.name} Layer Changer: no layer named {targetLayerName}");
            return;
        }

        foreach (GameObject layerObject in layerObjects)
        {
            if (layerObject != null)
                layerObject.layer = targetLayer;
        }
    }

    public void ChangeBackOriginalLayer()
    {
        Initialize();
        for (int i = 0; i < layerObjects.Count; i++)
        {
            if (layerObjects[i] != null)
                layerObjects[i].layer = originalLayers[i];
        }
    }
    #endregion
}
