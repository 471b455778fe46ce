// Stand-in for Unity's Animator: no controller or clips; it stores parameters (with the defaults the host gives the missing controller), layer weights and IK goals; no transition runs, so each layer stays in its default state.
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
        // What a running animator changes; a copy made by Instantiate starts afresh, as a new animator does
        sealed class Runtime
        {
            public Animator owner;
            public readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
            public readonly Dictionary<int, float> floats = new Dictionary<int, float>();
            public readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
            public readonly Vector3[] ikPositions = new Vector3[4];
            public readonly Quaternion[] ikRotations = { Quaternion.identity, Quaternion.identity, Quaternion.identity, Quaternion.identity };
            public readonly float[] ikPositionWeights = new float[4];
            public readonly float[] ikRotationWeights = new float[4];
            public readonly Vector3[] hintPositions = new Vector3[4];
            public readonly float[] hintWeights = new float[4];
        }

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

        public void SetFloat(int id, float value)
        {
            R.floats[id] = value;
        }

        /// <summary>Moves the value toward the target, reaching it after about dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            SetFloat(id, dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime));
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

        #endregion

        #region States and layers
        /// <summary>Stand-in only: a float parameter's default in the controller, which Rebind goes back to.</summary>
        public void DefineParameter(string parameterName, float defaultValue)
        {
            floatDefaults[StringToHash(parameterName)] = defaultValue;
            R.floats[StringToHash(parameterName)] = defaultValue;
        }

        /// <summary>The layer's default state (nameless, one second long), its time running from the first ask.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!R.states.TryGetValue(layerIndex, out AnimatorStateInfo s))
            {
                s = new AnimatorStateInfo { nameHash = StringToHash(""), tagHash = StringToHash(""), stateLength = 1f };
                R.states[layerIndex] = s;
            }
            return s;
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

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
            R.ikRotations[(int)goal] = goalRotation;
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

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
            R.hintWeights[(int)hint] = value;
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
