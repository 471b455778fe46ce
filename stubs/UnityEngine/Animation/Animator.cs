// Stand-in for Unity's Animator: no controller or clips; it stores parameters, layer weights and IK goals, Play/CrossFade set a layer's state, and the state's normalized time advances each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum AvatarIKGoal
    {
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public enum AvatarIKHint
    {
        LeftKnee,
        RightKnee,
        LeftElbow,
        RightElbow
    }

    public enum AvatarTarget
    {
        Root,
        Body,
        LeftFoot,
        RightFoot,
        LeftHand,
        RightHand
    }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }

        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight)
        {
            this.positionXYZWeight = positionXYZWeight;
            this.rotationWeight = rotationWeight;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int nameHash;
        internal int tagHash;
        internal float time;
        internal float stateLength;

        public float normalizedTime
        {
            get { return time; }
        }

        public float length
        {
            get { return stateLength; }
        }

        public bool IsName(string name)
        {
            return Animator.StringToHash(name) == nameHash;
        }

        public bool IsTag(string tag)
        {
            return Animator.StringToHash(tag) == tagHash;
        }
    }

    public class Animator : Behaviour
    {
        // A state as the host defined it (DefineState); undefined states last one second and have no tag
        struct StateDefinition
        {
            public float length;
            public int tagHash;
        }

        // What a running animator changes; a copy made by Instantiate starts afresh, as a new animator does
        sealed class Runtime
        {
            public Animator owner;
            public readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
            public readonly Dictionary<int, float> floats = new Dictionary<int, float>();
            public readonly Dictionary<int, int> ints = new Dictionary<int, int>();
            public readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
            public readonly Vector3[] ikPositions = new Vector3[4];
            public readonly Quaternion[] ikRotations = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
            public readonly float[] ikPositionWeights = new float[4];
            public readonly float[] ikRotationWeights = new float[4];
            public readonly Vector3[] hintPositions = new Vector3[4];
            public readonly float[] hintWeights = new float[4];
        }

        // The state definitions and parameter defaults stand for the controller asset: copies share them
        readonly Dictionary<int, StateDefinition> definitions = new Dictionary<int, StateDefinition>();
        readonly Dictionary<int, float> floatDefaults = new Dictionary<int, float>();
        Runtime runtime;

        public bool applyRootMotion;
        public float speed = 1f;

        Runtime R
        {
            get
            {
                if (runtime == null || runtime.owner != this)
                {
                    runtime = new Runtime { owner = this };
                    foreach (KeyValuePair<int, float> p in floatDefaults)
                    {
                        runtime.floats[p.Key] = p.Value;
                    }
                }
                return runtime;
            }
        }

        /// <summary>Unity's hash: the CRC32 of the name.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return (int)~crc;
        }

        #region Parameters
        public float GetFloat(int id)
        {
            return R.floats.TryGetValue(id, out float v) ? v : 0f;
        }

        public float GetFloat(string name)
        {
            return GetFloat(StringToHash(name));
        }

        public void SetFloat(int id, float value)
        {
            R.floats[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            SetFloat(StringToHash(name), value);
        }

        /// <summary>Moves the value toward the target, reaching it after about dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            SetFloat(id, dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime));
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            SetFloat(StringToHash(name), value, dampTime, deltaTime);
        }

        public int GetInteger(int id)
        {
            return R.ints.TryGetValue(id, out int v) ? v : 0;
        }

        public int GetInteger(string name)
        {
            return GetInteger(StringToHash(name));
        }

        public void SetInteger(int id, int value)
        {
            R.ints[id] = value;
        }

        public void SetInteger(string name, int value)
        {
            SetInteger(StringToHash(name), value);
        }

        /// <summary>Also answers whether a trigger is set.</summary>
        public bool GetBool(int id)
        {
            return R.bools.TryGetValue(id, out bool v) && v;
        }

        public bool GetBool(string name)
        {
            return GetBool(StringToHash(name));
        }

        public void SetBool(int id, bool value)
        {
            R.bools[id] = value;
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        /// <summary>No transition consumes it here: a trigger stays set until ResetTrigger or Rebind.</summary>
        public void SetTrigger(int id)
        {
            R.bools[id] = true;
        }

        public void SetTrigger(string name)
        {
            SetTrigger(StringToHash(name));
        }

        public void ResetTrigger(int id)
        {
            R.bools[id] = false;
        }

        public void ResetTrigger(string name)
        {
            ResetTrigger(StringToHash(name));
        }
        #endregion

        #region States and layers
        /// <summary>Stand-in only: a float parameter's default in the controller, which Rebind goes back to.</summary>
        public void DefineParameter(string parameterName, float defaultValue)
        {
            floatDefaults[StringToHash(parameterName)] = defaultValue;
            R.floats[StringToHash(parameterName)] = defaultValue;
        }

        /// <summary>Stand-in only: the length (seconds) and tag a state of the missing controller has.</summary>
        public void DefineState(string stateName, float length, string tag)
        {
            definitions[StringToHash(stateName)] = new StateDefinition { length = length, tagHash = StringToHash(tag ?? "") };
        }

        /// <summary>Enters the state at once (layer -1 is the base layer); from its start unless already in it.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int hash = StringToHash(stateName);
            layer = Math.Max(layer, 0);
            AnimatorStateInfo current = GetCurrentAnimatorStateInfo(layer);
            float time = float.IsNegativeInfinity(normalizedTime) ? (current.nameHash == hash ? current.time : 0f) : normalizedTime;
            StateDefinition def = definitions.TryGetValue(hash, out StateDefinition d) ? d : new StateDefinition { length = 1f };
            R.states[layer] = new AnimatorStateInfo { nameHash = hash, tagHash = def.tagHash, time = time, stateLength = def.length };
        }

        /// <summary>No blending here: the same as Play.</summary>
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(stateName, layer, normalizedTime);
        }

        /// <summary>The layer's state; before any Play, a nameless one-second state.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return R.states.TryGetValue(layerIndex, out AnimatorStateInfo s) ? s : new AnimatorStateInfo { nameHash = StringToHash(""), tagHash = StringToHash(""), stateLength = 1f };
        }

        /// <summary>The base layer weighs 1 and the others 0 until set.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            return R.layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            R.layerWeights[layerIndex] = weight;
        }

        /// <summary>Back to the default state with the parameters, layer weights and IK values cleared.</summary>
        public void Rebind()
        {
            runtime = null;
        }

        /// <summary>As in Unity, an animator that is disabled loses its state and parameters.</summary>
        internal override void EngineDisable()
        {
            Rebind();
        }

        internal void Step(float dt)
        {
            foreach (int layer in new List<int>(R.states.Keys))
            {
                AnimatorStateInfo s = R.states[layer];
                s.time += dt * speed / Math.Max(s.stateLength, 0.0001f);
                R.states[layer] = s;
            }
        }
        #endregion

        #region IK and matching
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
            R.ikPositions[(int)goal] = goalPosition;
        }

        public Vector3 GetIKPosition(AvatarIKGoal goal)
        {
            return R.ikPositions[(int)goal];
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
            R.ikRotations[(int)goal] = goalRotation;
        }

        public Quaternion GetIKRotation(AvatarIKGoal goal)
        {
            return R.ikRotations[(int)goal];
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            R.ikPositionWeights[(int)goal] = value;
        }

        public float GetIKPositionWeight(AvatarIKGoal goal)
        {
            return R.ikPositionWeights[(int)goal];
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
            R.ikRotationWeights[(int)goal] = value;
        }

        public float GetIKRotationWeight(AvatarIKGoal goal)
        {
            return R.ikRotationWeights[(int)goal];
        }

        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition)
        {
            R.hintPositions[(int)hint] = hintPosition;
        }

        public Vector3 GetIKHintPosition(AvatarIKHint hint)
        {
            return R.hintPositions[(int)hint];
        }

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
            R.hintWeights[(int)hint] = value;
        }

        public float GetIKHintPositionWeight(AvatarIKHint hint)
        {
            return R.hintWeights[(int)hint];
        }

        // No skeleton: the look-at and target matching move nothing
        public void SetLookAtPosition(Vector3 lookAtPosition)
        {
        }

        public void SetLookAtWeight(float weight)
        {
        }

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f)
        {
        }
        #endregion
    }

    public static partial class EngineHost
    {
        /// <summary>After Update: running animators advance their states and call OnAnimatorIK (layer 0) on the
        /// object's started scripts.</summary>
        static partial void AnimationStep(float dt)
        {
            foreach (Animator a in AllComponents<Animator>())
            {
                if (!a.running)
                {
                    continue;
                }
                a.Step(dt);
                foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
                {
                    MethodInfo m = MessageCache.Find(mb.GetType(), "OnAnimatorIK");
                    if (m != null && mb.running && mb.started && !mb.destroyed)
                    {
                        CallMessage(mb, m, m.GetParameters().Length == 0 ? null : new object[] { 0 });
                    }
                }
            }
        }
    }
}
