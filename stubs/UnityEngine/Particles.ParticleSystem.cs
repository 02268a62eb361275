// Stand-in for the Unity engine, written for this project; not the engine.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemGradientMode
    {
        Color = 0,
        Gradient = 1,
        TwoColors = 2,
        TwoGradients = 3,
        RandomColor = 4
    }

    public enum ParticleSystemShapeType
    {
        Sphere,
        Hemisphere,
        Cone,
        ConeVolume,
        Box,
        BoxShell,
        BoxEdge,
        Circle,
        SingleSidedEdge,
        Donut,
        Rectangle,
        Sprite,
        SpriteRenderer
    }

    /// <summary>
    /// A particle system as a data holder: its module settings are kept and its play state follows
    /// Time.time, but no particles exist. The module structs (main, emission, shape) are views onto
    /// the system: setting a property on a copy changes the system, as in the engine. The settings
    /// are serialized, so an Instantiate copy gets its own copy of them.
    /// isPlaying is true from Play until Stop, or, when not looping, until startDelay + duration +
    /// the longest startLifetime have passed. A system with main.playOnAwake on an active object
    /// counts as played from its creation until Play, Stop or Pause is called.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private MainSettings m_Main = new MainSettings();
        [SerializeField] private EmissionSettings m_Emission = new EmissionSettings();
        [SerializeField] private ShapeSettings m_Shape = new ShapeSettings();

        [NonSerialized] private bool controlled;
        [NonSerialized] private bool playing;
        [NonSerialized] private bool paused;
        [NonSerialized] private float playStartTime;
        [NonSerialized] private float pauseTime;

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
            get { return !paused && Started() && Time.time - playStartTime < PlayLength(); }
        }

        public bool isEmitting
        {
            get
            {
                if (paused || !Started())
                {
                    return false;
                }
                float emitEnd = m_Main.loop ? float.PositiveInfinity : m_Main.startDelay.constantMax + m_Main.duration;
                return Time.time - playStartTime < emitEnd;
            }
        }

        public bool isPaused
        {
            get { return paused; }
        }

        public bool isStopped
        {
            get { return !paused && !isPlaying; }
        }

        public void Play(bool withChildren = true)
        {
            ForEach(withChildren, system => system.PlayThis());
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            ForEach(withChildren, system => system.StopThis());
        }

        public void Pause(bool withChildren = true)
        {
            ForEach(withChildren, system => system.PauseThis());
        }

        /// <summary>Removes all particles; there are none to remove here.</summary>
        public void Clear(bool withChildren = true)
        {
        }

        /// <summary>Emits particles at once; nothing is simulated, so this has no effect.</summary>
        public void Emit(int count)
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
            if (paused)
            {
                paused = false;
                playStartTime += Time.time - pauseTime;
                return;
            }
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
            paused = false;
        }

        private void PauseThis()
        {
            TakeControl();
            if (isPlaying)
            {
                paused = true;
                pauseTime = Time.time;
            }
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
            public MinMaxCurve startSpeed = 5f;
            public MinMaxCurve startSize = 1f;
            public MinMaxGradient startColor = Color.white;
            public MinMaxCurve gravityModifier = 0f;
            public float simulationSpeed = 1f;
            public int maxParticles = 1000;
        }

        [Serializable]
        internal sealed class EmissionSettings
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = 10f;
            public MinMaxCurve rateOverDistance = 0f;
        }

        [Serializable]
        internal sealed class ShapeSettings
        {
            public bool enabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f;
            public float angle = 25f;
            public float arc = 360f;
            public Vector3 position = new Vector3(0f, 0f, 0f);
            public Vector3 rotation = new Vector3(0f, 0f, 0f);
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

            public float duration
            {
                get { return settings.duration; }
                set { settings.duration = value; }
            }

            public bool loop
            {
                get { return settings.loop; }
                set { settings.loop = value; }
            }

            public bool playOnAwake
            {
                get { return settings.playOnAwake; }
                set { settings.playOnAwake = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return settings.startDelay; }
                set { settings.startDelay = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return settings.startLifetime; }
                set { settings.startLifetime = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return settings.startSpeed; }
                set { settings.startSpeed = value; }
            }

            public MinMaxCurve startSize
            {
                get { return settings.startSize; }
                set { settings.startSize = value; }
            }

            public MinMaxGradient startColor
            {
                get { return settings.startColor; }
                set { settings.startColor = value; }
            }

            public MinMaxCurve gravityModifier
            {
                get { return settings.gravityModifier; }
                set { settings.gravityModifier = value; }
            }

            public float simulationSpeed
            {
                get { return settings.simulationSpeed; }
                set { settings.simulationSpeed = value; }
            }

            public int maxParticles
            {
                get { return settings.maxParticles; }
                set { settings.maxParticles = Math.Max(0, value); }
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

            public bool enabled
            {
                get { return settings.enabled; }
                set { settings.enabled = value; }
            }

            /// <summary>Particles per second.</summary>
            public MinMaxCurve rateOverTime
            {
                get { return settings.rateOverTime; }
                set { settings.rateOverTime = value; }
            }

            /// <summary>Particles per unit moved.</summary>
            public MinMaxCurve rateOverDistance
            {
                get { return settings.rateOverDistance; }
                set { settings.rateOverDistance = value; }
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

            public bool enabled
            {
                get { return settings.enabled; }
                set { settings.enabled = value; }
            }

            public ParticleSystemShapeType shapeType
            {
                get { return settings.shapeType; }
                set { settings.shapeType = value; }
            }

            public float radius
            {
                get { return settings.radius; }
                set { settings.radius = value; }
            }

            /// <summary>Cone angle in degrees.</summary>
            public float angle
            {
                get { return settings.angle; }
                set { settings.angle = value; }
            }

            /// <summary>Arc in degrees.</summary>
            public float arc
            {
                get { return settings.arc; }
                set { settings.arc = value; }
            }

            public Vector3 position
            {
                get { return settings.position; }
                set { settings.position = value; }
            }

            /// <summary>Euler angles in degrees.</summary>
            public Vector3 rotation
            {
                get { return settings.rotation; }
                set { settings.rotation = value; }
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

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_CurveMultiplier = 0f;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_Mode; }
                set { m_Mode = value; }
            }

            public float constant
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public float curveMultiplier
            {
                get { return m_CurveMultiplier; }
                set { m_CurveMultiplier = value; }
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

        /// <summary>A colour given as one colour or two (gradients are not kept). color is the same value as colorMax.</summary>
        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private ParticleSystemGradientMode m_Mode;
            [SerializeField] private Color m_ColorMin;
            [SerializeField] private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_Mode = ParticleSystemGradientMode.Color;
                m_ColorMin = Color.black;
                m_ColorMax = color;
            }

            public MinMaxGradient(Color min, Color max)
            {
                m_Mode = ParticleSystemGradientMode.TwoColors;
                m_ColorMin = min;
                m_ColorMax = max;
            }

            public ParticleSystemGradientMode mode
            {
                get { return m_Mode; }
                set { m_Mode = value; }
            }

            public Color color
            {
                get { return m_ColorMax; }
                set { m_ColorMax = value; }
            }

            public Color colorMin
            {
                get { return m_ColorMin; }
                set { m_ColorMin = value; }
            }

            public Color colorMax
            {
                get { return m_ColorMax; }
                set { m_ColorMax = value; }
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
