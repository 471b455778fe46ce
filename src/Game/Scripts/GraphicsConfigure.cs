/*
 * Reads graphics choices from PlayerPrefs once, then pushes them onto the components of each
 * camera passed in, and finally onto the motion-blur objects found in the loaded scenes. Creating
 * an instance with a camera array runs the whole pass at once; the parameterless constructor does
 * nothing. Most integer settings are levels where 0 is the highest and larger values step down or
 * switch an effect off. The overall level uses 1 to 3, and any other value is treated as top
 * quality. A camera that lacks a component simply skips that block.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
public class GraphicsConfigure
{
    public GraphicsConfigure(){}
    /// <summary>
    /// The pass runs inside the constructor, and the instance keeps no state afterward.
    /// </summary>
    public GraphicsConfigure(GameObject[] allCameraList)
    {
        StartProcess(allCameraList);
    }

    /// <summary>
    /// All settings are read into locals before the loop, so every camera is configured from the
    /// same values.
    /// </summary>
    void StartProcess(GameObject[] allCameraList)
    {
        //General
        bool   antiAliasing      = false;
        int    occlusion         = 0;
        bool   bloom             = false;
        bool   motionBlur        = false;
        int    volumetricLight   = 0;
        int    overall           = 0;

        // GetInt returns 0 for a missing key, so an unset FXAA key turns anti-aliasing on; any
        // stored value other than 0 leaves it off.
        if(PlayerPrefs.GetInt(QualityKeyName.FXAA.ToString()) == 0)
            antiAliasing = true;
        // Occlusion levels run from 0 to 4. A value outside that range matches no case below, so
        // the occlusion components keep their current state.
        occlusion      = PlayerPrefs.GetInt(QualityKeyName.Occlusion.ToString());
        // Bloom reads the other way round: only a stored 1 turns it off, so an unset key means
        // bloom is on.
        if(PlayerPrefs.GetInt(QualityKeyName.Bloom.ToString()) == 1)
            bloom      = false;
        else bloom     = true;
        // Motion blur is on only for a stored 0, which includes an absent key. With no prefs saved
        // at all, every effect ends up on at the highest level.
        if(PlayerPrefs.GetInt(QualityKeyName.MotionBlur.ToString()) == 0)
            motionBlur = true;
        //Volumetric
        volumetricLight = PlayerPrefs.GetInt(QualityKeyName.VolumetricLight.ToString());
        //Overall Quality
        overall = PlayerPrefs.GetInt(QualityKeyName.Overall.ToString());

        //Loop for every camera in the game
        foreach(GameObject cameraObject in allCameraList)
        {
            //Amplify
            AmplifyOcclusionBase amplifyOcclusion = cameraObject.GetComponent<AmplifyOcclusionBase>();
            if(amplifyOcclusion != null)
            {
                // Levels 0 to 3 step the sample count down from VeryHigh to Low, and level 4
                // disables the effect.
                switch(occlusion)
                {
                    case 0:
                        amplifyOcclusion.enabled = true;
                        amplifyOcclusion.SampleCount = AmplifyOcclusionBase.SampleCountLevel.VeryHigh;
                        break;
                    case 1:
                        amplifyOcclusion.enabled = true;
                        amplifyOcclusion.SampleCount = AmplifyOcclusionBase.SampleCountLevel.High;
                        break;
                    case 2:
                        amplifyOcclusion.enabled = true;
                        amplifyOcclusion.SampleCount = AmplifyOcclusionBase.SampleCountLevel.Medium;
                        break;
                    case 3:
                        amplifyOcclusion.enabled = true;
                        amplifyOcclusion.SampleCount = AmplifyOcclusionBase.SampleCountLevel.Low;
                        break;
                    case 4:
                        amplifyOcclusion.enabled = false;
                        break;
                }
            }
            AmplifyMotionEffect amplifyMotion = cameraObject.GetComponent<AmplifyMotionEffect>();
            if(amplifyMotion != null)
            {
                // The camera-level motion blur follows the same flag as the profile blur and the
                // per-object blur below.
                amplifyMotion.enabled = motionBlur;
            }
            BeautifyEffect.Beautify beautify = cameraObject.GetComponent<BeautifyEffect.Beautify>();
            if(beautify != null)
            {
                // Overall 1 and the default branch both select BestQuality, while 2 and 3 select
                // BestPerformance. A stored 0 falls into the default branch and so gets
                // BestQuality.
                switch(overall)
                {
                    case 1:
                        beautify.quality = BeautifyEffect.BEAUTIFY_QUALITY.BestQuality;
                        break;
                    case 2:
                        beautify.quality = BeautifyEffect.BEAUTIFY_QUALITY.BestPerformance;
                        break;
                    case 3:
                        beautify.quality = BeautifyEffect.BEAUTIFY_QUALITY.BestPerformance;
                        break;
                    default:
                        beautify.quality = BeautifyEffect.BEAUTIFY_QUALITY.BestQuality;
                        break;
                }
                // Lens dirt stays on except at level 3. Anamorphic flares are set on only in the
                // default branch, so levels 1 to 3 turn them off.
                switch(overall)
                {
                    case 1:
                        beautify.lensDirt = true;
                        beautify.anamorphicFlares = false;
                        break;
                    case 2:
                        beautify.lensDirt = true;
                        beautify.anamorphicFlares = false;
                        break;
                    case 3:
                        beautify.lensDirt = false;
                        beautify.anamorphicFlares = false;
                        break;
                    default:
                        beautify.lensDirt = true;
                        beautify.anamorphicFlares = true;
                        break;
                }
                
                // Beautify's own bloom is driven by the same flag as the profile Bloom effect
                // further down.
                beautify.bloom = bloom;
            }
            //Post Processing
            PostProcessLayer postProcessLayer = cameraObject.GetComponent<PostProcessLayer>();
            if(postProcessLayer != null)
            {
                //AA
                if(antiAliasing)
                {
                    postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
                }
                else postProcessLayer.antialiasingMode = PostProcessLayer.Antialiasing.None;
            }
            PostProcessVolume postProcess = cameraObject.GetComponent<PostProcessVolume>();
            if(postProcess != null)
            {
                PostProcessProfile profile = postProcess.profile;
                ScreenSpaceReflections reflection;
                // TryGetSettings returns false when the profile does not contain the effect, and
                // that block is then skipped.
                if (profile.TryGetSettings(out reflection))
                {
                    // Every branch writes false, so screen-space reflections in the profile end up
                    // disabled whatever the overall level is.
                    switch(overall)
                    {
                        case 1:
                            reflection.enabled.value = false; //Medium
                            break;
                        case 2:
                            reflection.enabled.value = false; //Low
                            break;
                        case 3:
                            reflection.enabled.value = false; //Lower
                            break;
                        default:
                            reflection.enabled.value = false;
                            break;
                    }
                }
                AmbientOcclusion ambientOcc;
                if (profile.TryGetSettings(out ambientOcc))
                {
                    // Mirrors the Amplify occlusion switch for the same setting. Levels 0 to 3 map
                    // to High through Lowest quality, level 4 disables the effect, and any other
                    // value leaves it untouched.
                    switch(occlusion)
                    {
                        case 0:
                            ambientOcc.enabled.value = true;
                            ambientOcc.quality.value = AmbientOcclusionQuality.High;
                            break;
                        case 1:
                            ambientOcc.enabled.value = true;
                            ambientOcc.quality.value = AmbientOcclusionQuality.Medium;
                            break;
                        case 2:
                            ambientOcc.enabled.value = true;
                            ambientOcc.quality.value = AmbientOcclusionQuality.Low;
                            break;
                        case 3:
                            ambientOcc.enabled.value = true;
                            ambientOcc.quality.value = AmbientOcclusionQuality.Lowest;
                            break;
                        case 4:
                            ambientOcc.enabled.value = false;
                            break;
                    }
                }
                MotionBlur motionBlurEffect;
                if (profile.TryGetSettings(out motionBlurEffect))
                {
                    // The profile's motion blur uses the same flag as the camera and per-object
                    // blur, so all three stay consistent.
                    motionBlurEffect.enabled.value = motionBlur;
                }
                Bloom bloomEffect;
                if (profile.TryGetSettings(out bloomEffect))
                {
                    bloomEffect.enabled.value = bloom;
                }
            }

            AmplifyColorEffect amplifyColor = cameraObject.GetComponent<AmplifyColorEffect>();

            if(amplifyColor != null)
            {
                // Levels 2 and 3 use Mobile color grading; level 1 and every other value use
                // Standard.
                switch(overall)
                {
                    case 3:
                        amplifyColor.QualityLevel = AmplifyColor.Quality.Mobile;
                        break;
                    case 2:
                        amplifyColor.QualityLevel = AmplifyColor.Quality.Mobile;
                        break;
                    case 1:
                        amplifyColor.QualityLevel = AmplifyColor.Quality.Standard;
                        break;
                    default:
                        amplifyColor.QualityLevel = AmplifyColor.Quality.Standard;
                        break;
                }
            }

            //Volumetric
            HxVolumetricCamera volumetricLights = cameraObject.GetComponent<HxVolumetricCamera>();
            // The opaque pass is fetched before the switch because level 3 has to disable it
            // together with the volumetric camera.
            HxVolumetricImageEffectOpaque volumetricLightForOpaque = cameraObject.GetComponent<HxVolumetricImageEffectOpaque>();
            if(volumetricLights != null)
            {
                // Levels 0 to 2 pair full, half or quarter resolution with 16, 8 or 4 samples and
                // 3, 2 or 2 blur passes. Level 3 disables the effect, and any other value leaves
                // the previous settings in place.
                switch(volumetricLight)
                {
                    case 0: // High
                        volumetricLights.enabled = true;
                        volumetricLights.resolution = HxVolumetricCamera.Resolution.full;
                        volumetricLights.SampleCount = 16;
                        volumetricLights.DirectionalSampleCount = 16;
                        volumetricLights.blurCount = 3;
                        break;
                    case 1: // Medium
                        volumetricLights.enabled = true;
                        volumetricLights.resolution = HxVolumetricCamera.Resolution.half;
                        volumetricLights.SampleCount = 8;
                        volumetricLights.DirectionalSampleCount = 8;
                        volumetricLights.blurCount = 2;
                        break;
                    case 2: // Low
                        volumetricLights.enabled = true;
                        volumetricLights.resolution = HxVolumetricCamera.Resolution.quarter;
                        volumetricLights.SampleCount = 4;
                        volumetricLights.DirectionalSampleCount = 4;
                        volumetricLights.blurCount = 2;
                        break;
                    case 3: // None
                        volumetricLights.enabled = false;
                        if(volumetricLightForOpaque != null)
                        {
                            volumetricLightForOpaque.enabled = false;
                        }
                        break;
                }
                //the opaque pass follows the volumetric camera, back on when the volumetrics are
                if(volumetricLightForOpaque != null)
                {
                    // Syncing after the switch keeps the opaque pass matched to the volumetric
                    // camera, even when the level matched no case.
                    volumetricLightForOpaque.enabled = volumetricLights.enabled;
                }
            }
            // The tagged camera is still configured above before its object is deactivated, so its
            // components already hold the current settings.
            if(cameraObject.CompareTag("Phone Camera"))
            {
                cameraObject.gameObject.SetActive(false);
            }
        }

        //Per-object motion blur follows the setting, back on when it is
        {
            // FindObjectsOfType returns only active objects, so any motion-blur object that is
            // inactive at this moment keeps its previous enabled state.
            AmplifyMotionObject[] gameObjectsWithMotionBlur = UnityEngine.Object.FindObjectsOfType<AmplifyMotionObject>();
            int total = gameObjectsWithMotionBlur.Length;
            for(int i = 0; i < total; i++)
            {
                gameObjectsWithMotionBlur[i].enabled = motionBlur;
            }
            // Both component types get the same flag, so each object found under either type ends
            // up matching the motion blur setting.
            AmplifyMotionObjectBase[] gameObjectsWithMotionBlurBase = UnityEngine.Object.FindObjectsOfType<AmplifyMotionObjectBase>();
            total = gameObjectsWithMotionBlurBase.Length;
            for(int i = 0; i < total; i++)
            {
                gameObjectsWithMotionBlurBase[i].enabled = motionBlur;
            }
        }
    }
}
