// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    /// <summary>
    /// A particle system as a data holder: its module settings are kept and its play state follows
    /// Time.time, but no particles exist. The module structs (main, emission, shape) are views onto
    /// the system: setting a property on a copy changes the system, as in the engine. The settings
    /// are serialized, so an Instantiate copy gets its own copy of them.
    /// isPlaying is true from Play until Stop, or, when not looping, until startDelay + duration +
    /// the longest startLifetime have passed. A system with main.playOnAwake on an active object
    /// counts as played from its creation until Play or Stop is called.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private MainSettings m_Main = new MainSettings();
        [SerializeField] private EmissionSettings m_Emission = new EmissionSettings();
        [SerializeField] private ShapeSettings m_Shape = new ShapeSettings();

        [NonSerialized] private bool controlled;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playStartTime;

        public ParticleSystem()
        {
            playStartTime = Time.time;
        }

        public MainModule main
        {
            get { return new MainModule(m_Main); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(m_Emission); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(m_Shape); }
        }

        public bool isPlaying
        {
            get { return Started() && Time.time - playStartTime < PlayLength(); }
        }

        public void Play(bool withChildren = true)
        {
            ForEach(withChildren, system => system.PlayThis());
        }

        public void Stop(bool withChildren = true)
        {
            ForEach(withChildren, system => system.StopThis());
        }

        /// <summary>Removes all particles; there are none to remove here.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        private void ForEach(bool withChildren, Action<ParticleSystem> action)
        {
            action(this);
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    if (!ReferenceEquals(child, this))
                    {
                        action(child);
                    }
                }
            }
        }

        private void PlayThis()
        {
            TakeControl();
            if (!isPlaying)
            {
                playing = true;
                playStartTime = Time.time;
            }
        }

        private void StopThis()
        {
            TakeControl();
            playing = false;
        }

        private void TakeControl()
        {
            if (!controlled)
            {
                playing = Started();
                controlled = true;
            }
        }

        private bool Started()
        {
            if (controlled)
            {
                return playing;
            }
            return m_Main.playOnAwake && gameObject != null && gameObject.activeInHierarchy;
        }

        private float PlayLength()
        {
            if (m_Main.loop)
            {
                return float.PositiveInfinity;
            }
            float lifetime = Math.Max(m_Main.startLifetime.constantMax, m_Main.startLifetime.constantMin);
            if (m_Main.startLifetime.mode == ParticleSystemCurveMode.Curve || m_Main.startLifetime.mode == ParticleSystemCurveMode.TwoCurves)
            {
                lifetime = m_Main.startLifetime.curveMultiplier;
            }
            return m_Main.startDelay.constantMax + m_Main.duration + lifetime;
        }

        [Serializable]
        internal sealed class MainSettings
        {
            public float duration = 5f;
            public bool loop = true;
            public bool playOnAwake = true;
            public MinMaxCurve startDelay = 0f;
            public MinMaxCurve startLifetime = 5f;
            public MinMaxGradient startColor = Color.white;
        }

        [Serializable]
        internal sealed class EmissionSettings
        {
            public MinMaxCurve rateOverTime = 10f;
        }

        [Serializable]
        internal sealed class ShapeSettings
        {
            public float radius = 1f;
            public Vector3 position = new Vector3(0f, 0f, 0f);
            public Vector3 scale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>A view onto the system's main settings.</summary>
        public struct MainModule
        {
            private readonly MainSettings settings;

            internal MainModule(MainSettings settings)
            {
                this.settings = settings;
            }

            public MinMaxCurve startLifetime
            {
                get { return settings.startLifetime; }
                set { settings.startLifetime = value; }
            }

            public MinMaxGradient startColor
            {
                get { return settings.startColor; }
                set { settings.startColor = value; }
            }
        }

        /// <summary>A view onto the system's emission settings.</summary>
        public struct EmissionModule
        {
            private readonly EmissionSettings settings;

            internal EmissionModule(EmissionSettings settings)
            {
                this.settings = settings;
            }

            /// <summary>Particles per second.</summary>
            public MinMaxCurve rateOverTime
            {
                get { return settings.rateOverTime; }
                set { settings.rateOverTime = value; }
            }
        }

        /// <summary>A view onto the system's emitter shape.</summary>
        public struct ShapeModule
        {
            private readonly ShapeSettings settings;

            internal ShapeModule(ShapeSettings settings)
            {
                this.settings = settings;
            }

            public float radius
            {
                get { return settings.radius; }
                set { settings.radius = value; }
            }

            public Vector3 position
            {
                get { return settings.position; }
                set { settings.position = value; }
            }

            public Vector3 scale
            {
                get { return settings.scale; }
                set { settings.scale = value; }
            }
        }

        /// <summary>
        /// A value given as a constant or two constants (curves are not kept: the curve modes
        /// evaluate to curveMultiplier). constant is the same value as constantMax.
        /// </summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_Mode;
            [SerializeField] private float m_CurveMultiplier;
            [SerializeField] private float m_ConstantMin;
            [SerializeField] private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_CurveMultiplier = 0f;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_Mode; }
            }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
            }

            public float curveMultiplier
            {
                get { return m_CurveMultiplier; }
            }

            /// <summary>The value at a normalized time; for two constants, the maximum.</summary>
            public float Evaluate(float time)
            {
                return Evaluate(time, 1f);
            }

            /// <summary>The value at a normalized time; for two constants, lerpFactor picks between them.</summary>
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_Mode)
                {
                    case ParticleSystemCurveMode.TwoConstants:
                        return m_ConstantMin + (m_ConstantMax - m_ConstantMin) * Math.Min(Math.Max(lerpFactor, 0f), 1f);
                    case ParticleSystemCurveMode.Curve:
                    case ParticleSystemCurveMode.TwoCurves:
                        return m_CurveMultiplier;
                    default:
                        return m_ConstantMax;
                }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>A colour given as one colour (not kept).</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
