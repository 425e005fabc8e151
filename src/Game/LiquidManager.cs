using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Liquid flags a save keeps in LiquidManager.expireLiquidList.
    /// </summary>
    public class LiquidType
    {
        public const int LiquidType_redFlag = 1;
    }

    /// <summary>
    /// Particle system indexes: system 0 is the ordinary blue water.
    /// </summary>
    public class WaterType
    {
        public const int WATER_BLUE = 0;
    }

    /// <summary>
    /// Questions about the scene's liquid, answered by the liquid plug-in: how many particles lie in
    /// a fixture's shape, and revealing or recolouring liquid.
    /// </summary>
    public class LiquidManager
    {
        public static readonly LiquidManager instance = new LiquidManager();

        public List<int> expireLiquidList = new List<int>();

        private LPManager _lpMan;

        private LiquidManager()
        {
        }

        public LPManager LpMan
        {
            get
            {
                if (_lpMan == null)
                {
                    _lpMan = UnityEngine.Object.FindObjectOfType<LPManager>();
                }
                return _lpMan;
            }
        }

        public void clear()
        {
            expireLiquidList.Clear();
        }

        public void addExpireLiquid(int type)
        {
            if (!expireLiquidList.Contains(type))
            {
                expireLiquidList.Add(type);
            }
        }

        /// <summary>
        /// Whether particles of that system, or of any system for -1, lie in the fixture.
        /// </summary>
        public bool existParticle(LPFixture fixture, int systemIndex = -1)
        {
            if (LpMan == null || fixture == null)
            {
                return false;
            }
            for (int i = 0; i < LpMan.ParticleSystems.Length; i++)
            {
                if ((systemIndex < 0 || i == systemIndex) && getParticleNum(fixture, i) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The number of particles of that system in the fixture's shape.
        /// </summary>
        public int getParticleNum(LPFixture fixture, int systemIndex)
        {
            if (LpMan == null || fixture == null || systemIndex < 0 || systemIndex >= LpMan.ParticleSystems.Length)
            {
                return 0;
            }
            Transform t = fixture.transform;
            IntPtr found = LPAPIParticleSystems.GetParticlesInShape(LpMan.GetPtr(), LpMan.getParticle(systemIndex).GetPtr(), fixture.GetShape(),
                t.position.x, t.position.y, t.eulerAngles.z * Mathf.Deg2Rad);
            return Marshal.ReadInt32(found);
        }

        /// <summary>
        /// Pours a background's hidden liquid group into its particle system (by default the one it names).
        /// </summary>
        public void showLiquid(LPParticleGroup group, LPParticleSystem system = null)
        {
            if (group != null && system == null && LpMan != null)
            {
                system = LpMan.getParticle(group.ParticleSystemImIn);
            }
            if (group != null && system != null)
            {
                group.Initialise(system);
            }
        }

        public void changeParticleColor(Color color)
        {
            if (LpMan == null)
            {
                return;
            }
            foreach (LPParticleSystem system in LpMan.ParticleSystems)
            {
                foreach (LPParticle particle in system.Particles)
                {
                    particle._Color = color;
                }
            }
        }

        /// <summary>
        /// The mean colour (0-1) of that system's particles in the fixture's shape; black when there are none.
        /// </summary>
        public Color getAverageColor(LPFixture fixture, int systemIndex)
        {
            return getAverageColor(getAllParticleInShape(fixture, systemIndex));
        }

        /// <summary>
        /// How near a colour is to the target, 0 to 1: one less the largest channel difference once both are scaled
        /// to their brightest channel, so a darker or thinner mix of the same hue still gives 1. Black gives 0.
        /// </summary>
        public float getColorPercent(Color target, Color color)
        {
            float t = Mathf.Max(target.r, Mathf.Max(target.g, target.b));
            float c = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
            if (t <= 0f || c <= 0f)
            {
                return 0f;
            }
            float diff = Mathf.Max(Mathf.Abs(target.r / t - color.r / c), Mathf.Max(Mathf.Abs(target.g / t - color.g / c), Mathf.Abs(target.b / t - color.b / c)));
            return 1f - diff;
        }

        /// <summary>
        /// How near the mix of the colours (their mean) is to the target, as getColorPercent; 0 for no colour.
        /// </summary>
        public float getColorPercent(Color target, List<Color> colors)
        {
            if (colors.Count == 0)
            {
                return 0f;
            }
            Color sum = Color.clear;
            foreach (Color color in colors)
            {
                sum += color;
            }
            return getColorPercent(target, sum * (1f / colors.Count));
        }

        /// <summary>
        /// The colours of the particles of that system inside the box of that size centred at pos.
        /// </summary>
        public List<Color> getAllColors(Vector3 pos, Vector2 size, int systemIndex)
        {
            List<Color> colors = new List<Color>();
            LPParticleSystem system = LpMan == null ? null : LpMan.getParticle(systemIndex);
            if (system == null)
            {
                return colors;
            }
            foreach (LPParticle particle in system.Particles)
            {
                if (Mathf.Abs(particle.Position.x - pos.x) <= size.x / 2f && Mathf.Abs(particle.Position.y - pos.y) <= size.y / 2f)
                {
                    colors.Add(particle._Color);
                }
            }
            return colors;
        }

        /// <summary>
        /// Pauses every liquid trigger and event in the scene, so that an FC game's liquid sets none of them off.
        /// </summary>
        public void CloseAllTrigger()
        {
            foreach (FrameWork.BaseEvent e in UnityEngine.Object.FindObjectsOfType<FrameWork.BaseEvent>())
            {
                e.isPause = true;
            }
        }

        public void openAllTrigger()
        {
            foreach (FrameWork.BaseEvent e in UnityEngine.Object.FindObjectsOfType<FrameWork.BaseEvent>())
            {
                e.isPause = false;
            }
        }

        /// <summary>
        /// Whether particles of any system lie in the box, while it is not dirty from a recent change.
        /// </summary>
        public bool existParticleEx(LPFixtureBox box)
        {
            return box != null && !box.isDirty && existParticle(box);
        }

        public bool existParticleColor(LPFixtureBox box, int systemIndex, Color color)
        {
            return getAllParticleInShape(box, systemIndex).Exists(particle => particle._Color == color);
        }

        /// <summary>
        /// The particles of that system that lie in the fixture's shape.
        /// </summary>
        public List<LPParticle> getAllParticleInShape(LPFixture fixture, int systemIndex)
        {
            List<LPParticle> list = new List<LPParticle>();
            LPParticleSystem system = LpMan == null || fixture == null ? null : LpMan.getParticle(systemIndex);
            if (system == null)
            {
                return list;
            }
            int[] found = system.GetParticlesInShape(fixture.GetShape(), fixture.transform);
            for (int i = 1; i <= found[0]; i++)
            {
                list.Add(system.Particles[found[i]]);
            }
            return list;
        }

        /// <summary>
        /// The mean colour of the particles, channels 0-1; clear when there are none.
        /// </summary>
        public Color getAverageColor(List<LPParticle> particles)
        {
            Color sum = Color.clear;
            foreach (LPParticle particle in particles)
            {
                sum += particle._Color;
            }
            return particles.Count == 0 ? sum : sum * (1f / particles.Count);
        }

        /// <summary>
        /// The distance between two colours' red, green and blue, in the colours' own scale.
        /// </summary>
        public float getCompColor2(Color a, Color b)
        {
            return Mathf.Sqrt((a.r - b.r) * (a.r - b.r) + (a.g - b.g) * (a.g - b.g) + (a.b - b.b) * (a.b - b.b));
        }
    }
}
