/*
 * Controls a lamp's lights, emissive material and sounds. Interaction toggles all lights together,
 * switches the renderer's emission between its material colour and black through a property block,
 * and plays an on or off clip. With a flicker component attached, a percentage roll may start a
 * flicker with particles instead. When optimizeLight is on, leaving view fades the first light's
 * intensity to zero, and coming back fades it to the value cached in Awake; only one fade
 * coroutine runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[AddComponentMenu("Project/Asset/Lamp/Lamp Light Interaction Script")]
public class LampLightInteractionScript : MonoBehaviour
{
    [Header("Light")] public List<Light> lightComponent = new List<Light>();

    [Header("Sound")] [Tooltip("If blank then it Add Component at runtime")]
    public SoundBankScript lightSound;

    /// <summary>
    /// InteractFunction flickers when a roll of 1 to 100 is at or below this value, so 20 means a
    /// 20% chance.
    /// </summary>
    [Header("Particle")] [Range(1, 100)] public int p_ChanceToPlayParticle = 20;

    [Header("Optional")]
    [Tooltip(
        "This field is use to get the material only, if this script is attach on the object got the rend then no need to drag in")]
    [SerializeField]
    private Renderer rend;

    [Header("Component")] [SerializeField] private FlickingLightEffect c_flickingLightEffect;
    [SerializeField] private InteractObjectInterface interactObjectInterface;

    int emissionID;
    /// <summary>
    /// The material's own emission colour, read once so the lamp can switch between it and black.
    /// </summary>
    Color emissionColor;

    /// <summary>
    /// Cached count; lights added to the list after Awake are not toggled.
    /// </summary>
    int lightCount = 0;

    /// <summary>
    /// lightOn starts as the first light's enabled state and is flipped by UpdateLight.
    /// lightIntensity is the first light's starting intensity and the target when fading back in.
    /// </summary>
    private bool lightOn;
    private float lightIntensity;

    Coroutine fadeCoroutine = null;

    [Header("Optimization")] public bool optimizeLight = true;

    /// <summary>
    /// False only between an invisible callback and the next visible one, so each change of
    /// visibility starts exactly one fade.
    /// </summary>
    bool lightVisible = true;

    private void Awake()
    {
        if (rend == null)
        {
            rend = GetComponent<Renderer>();
        }

        emissionID = Shader.PropertyToID("_EmissionColor");
        // Reads from sharedMaterial and writes through a MaterialPropertyBlock, so the material is
        // not instanced per lamp.
        emissionColor = rend.sharedMaterial.GetColor(emissionID);

        if (c_flickingLightEffect == null)
        {
            c_flickingLightEffect = GetComponent<FlickingLightEffect>();
        }

        Color colorToApply;

        // Emission starts out matching the first light: the material colour if that light is
        // enabled, black if not.
        if (lightComponent[0].enabled)
        {
            colorToApply = emissionColor;
        }
        else
        {
            colorToApply = Color.black;
        }

        MaterialPropertyBlock prop = new MaterialPropertyBlock();
        prop.SetColor(emissionID, colorToApply);
        rend.SetPropertyBlock(prop);

        if (interactObjectInterface == null)
        {
            interactObjectInterface = GetComponent<InteractObjectInterface>();
        }

        // Assignment replaces any earlier interact handler on the interface.
        interactObjectInterface.interactDelegate = InteractFunction;

        lightCount = lightComponent.Count;

        lightOn = lightComponent[0].enabled;
        lightIntensity = lightComponent[0].intensity;
    }

    public void InteractFunction()
    {
        if (c_flickingLightEffect)
        {
            // With the default 20, rolls 1 to 20 flicker for 0.5 to 3 seconds with particles and
            // play the on clip. Rolls 21 to 100 toggle normally. Both paths play the hand
            // animation.
            if (Random.Range(1, 101) <= p_ChanceToPlayParticle)
            {
                GameManager.playerAnimation.PlayInteractAnimation();
                c_flickingLightEffect.StartFlicking(Random.Range(0.5f, 3.0f), true);
                // the flicker ends with the light on
                lightOn = true;
                AudioSource.PlayClipAtPoint(lightSound.soundToPlay[0], transform.position);
            }
            else
            {
                GameManager.playerAnimation.PlayInteractAnimation();
                UpdateLight();
            }
        }
        else
        {
            GameManager.playerAnimation.PlayInteractAnimation();
            UpdateLight();
        }
    }

    /// <summary>
    /// Toggles without the flicker roll; the hand animation is optional.
    /// </summary>
    public void InteractFunction(bool playerHandAnimation)
    {
        if (playerHandAnimation)
        {
            GameManager.playerAnimation.PlayInteractAnimation();
        }

        UpdateLight();
    }

    void SpiritPassing()
    {
        UpdateLight();
    }

    /// <summary>
    /// Flips lightOn and applies it to each cached light, then sets the emission. It plays
    /// soundToPlay[0] when turning on and soundToPlay[1] when turning off, so the sound bank needs
    /// at least two clips.
    /// </summary>
    private void UpdateLight()
    {
        lightOn = !lightOn;

        for (int i = 0; i < lightCount; i++)
            lightComponent[i].enabled = lightOn;

        UpdateEmissionColor(lightOn);

        if (lightOn)
        {
            AudioSource.PlayClipAtPoint(lightSound.soundToPlay[0], transform.position);
        }
        else
        {
            AudioSource.PlayClipAtPoint(lightSound.soundToPlay[1], transform.position);
        }
    }

    /// <summary>
    /// FlickingLightEffect also calls this on each toggle; setting a new block replaces any earlier
    /// per-renderer properties.
    /// </summary>
    public void UpdateEmissionColor(bool lightStatus)
    {
        Color colorToApply;

        if (lightStatus)
        {
            colorToApply = emissionColor;
        }
        else
        {
            colorToApply = Color.black;
        }

        MaterialPropertyBlock prop = new MaterialPropertyBlock();
        prop.SetColor(emissionID, colorToApply);
        rend.SetPropertyBlock(prop);
    }

    /// <summary>
    /// Only the first light is faded. lerpValue grows by fixedDeltaTime each physics step, so a
    /// fade takes about one second at any step size, such as 50 steps of 0.02 s. Lerp starts from
    /// the intensity at the moment the fade began, so an interrupted fade carries on without a
    /// jump.
    /// </summary>
    IEnumerator LightFadeCoroutine(float targetFadeValue)
    {
        float lerpValue = 0;
        float currentIntensity = lightComponent[0].intensity;

        while (lerpValue < 1.0f)
        {
            yield return new WaitForFixedUpdate();
            lerpValue += Time.fixedDeltaTime;
            lightComponent[0].intensity = Mathf.Lerp(currentIntensity, targetFadeValue, lerpValue);
        }

        // Cleared so the visibility callbacks know no fade is running.
        fadeCoroutine = null;
    }

    void OnBecameInvisible()
    {
        //This is to prevent multiple fade coroutine - coz it automatically triggered when toggle it - without OnBecameVisible
        if (!optimizeLight)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Stops a running fade first, so two fades never compete over the intensity.
        if (lightVisible)
        {
            lightVisible = false;

            if (!ReferenceEquals(fadeCoroutine, null))
            {
                StopCoroutine(fadeCoroutine);
            }

            fadeCoroutine = StartCoroutine(LightFadeCoroutine(0));
        }
    }

    void OnBecameVisible()
    {
        // lightVisible only becomes false when optimizeLight is on, so with optimization off this
        // never fades.
        if (!lightVisible)
        {
            lightVisible = true;

            if (!ReferenceEquals(fadeCoroutine, null))
            {
                StopCoroutine(fadeCoroutine);
            }

            fadeCoroutine = StartCoroutine(LightFadeCoroutine(lightIntensity));
        }
    }
}
