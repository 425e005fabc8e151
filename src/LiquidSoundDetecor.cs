/*
 * Each physics step, this component counts the particles of one particle group inside every
 * LPFixtureBox on its GameObject and sums their squared speeds. It then starts or stops a sound
 * based on those totals. Counts come from the liquid manager's getParticleNum. Speeds come from
 * two native calls: one returns the indices of particles inside a shape, the other returns detail
 * arrays for those particles, which are unpacked into reused LPParticle objects. Start must run
 * before FixedUpdate, because the box array it fills is read there.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using System;
using System.Runtime.InteropServices;
using FrameWork;

public class LiquidSoundDetecor : MonoBehaviour
{

    /// <summary>
    /// Each box is a separate detection area, and the totals are summed over all of them.
    /// </summary>
    private LPFixtureBox[] checkBoxs;

    public SoundEvent liquidSound;

    /// <summary>
    /// Selects the particle group that is both counted and read for details.
    /// </summary>
    public int particleIndex;

    /// <summary>
    /// 总数
    /// </summary>
    [Tooltip("总数量大于该值会触发音效")]
    public int particleNumLimit = 10; 

    /// <summary>
    /// 总速度
    /// </summary>
    [Tooltip("总速率大于该值会触发音效")]
    public float particleVelocityLimit = 8f;

    /// <summary>
    /// When true, both a new start and a stop wait until liquidSound.IsPlaying() returns false, so
    /// a sound that is already playing is left to finish.
    /// </summary>
    public bool needPlayEnd;

    /// <summary>
    /// Set when the sound starts and cleared when it stops, so the sound is not restarted on every
    /// step while the totals stay above the limits.
    /// </summary>
    private bool isPlaying;
    /// <summary>
    /// Fetched only while null, so a change to particleIndex after the first step does not change
    /// which system details are read from.
    /// </summary>
    private LPParticleSystem sys;

    /// <summary>
    /// Cleared for each box and then grown to that box's selection size, so once filled its Count
    /// equals selectedParticlesCount.
    /// </summary>
    private List<LPParticle> particlesList = new List<LPParticle>();

    // Use this for initialization
    void Start()
    {
        // If the object has no boxes this array is empty, the totals stay zero, and every step
        // takes the stop branch.
        checkBoxs = GetComponents<LPFixtureBox>();
    }

    void FixedUpdate()
    {
        int particleCount = 0;
        // This is a sum of squared speeds, not speeds. For example, velocities (3,0) and (0,4)
        // give 9+16 = 25, which is above the default limit of 8.
        float velocity=0;
        //根据重力取液体是否在碰撞器内
        for (int i = 0; i < checkBoxs.Length; i++)
        {
            particleCount += Game.LiquidManager.instance.getParticleNum(checkBoxs[i],particleIndex);
            particlesList.Clear();
            if (sys == null){
                sys = Game.LiquidManager.instance.LpMan.getParticle(particleIndex);
            }
            // The returned buffer starts with an int count followed by that many particle indices.
            // The box position and its z rotation in radians place the shape in world space.
            IntPtr selectedParticles = LPAPIParticleSystems.GetParticlesInShape(Game.LiquidManager.instance.LpMan.GetPtr(), sys.GetPtr(),
                checkBoxs[i].GetShape(), checkBoxs[i].transform.position.x, checkBoxs[i].transform.position.y, 
                checkBoxs[i].transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
            
            int[] countBuffer = new int[1];
            Marshal.Copy(selectedParticles, countBuffer, 0, 1); //索引0是要拷贝的整形数量
            int selectedParticlesCount = countBuffer[0];

            float[] particleDetails = new float[0];
            // An empty box skips the detail read, but its getParticleNum result has already been
            // added to particleCount.
            if (selectedParticlesCount <= 0){ continue;}

            // The whole buffer, including the leading count, is passed to the details call.
            int[] selectedParticlesIndices = new int[selectedParticlesCount + 1];//多一个索引0，用于计数。
            Marshal.Copy(selectedParticles, selectedParticlesIndices, 0, selectedParticlesCount + 1);

            // The flags choose which optional attributes the native side writes, and the unpacking
            // below tests the same flags in the same order.
            IntPtr particleDetailsIntPtr =LPAPIParticles.GetSelectedParticlesDetails(sys.GetPtr(),
                selectedParticlesIndices, true, sys.GetColors, sys.GetLifeTimes,
                sys.GetWeights, sys.GetVelocities, sys.GetUserData);

            //生成粒子
            if (particlesList.Count < selectedParticlesCount)
            {
                while (particlesList.Count < selectedParticlesCount)
                {
                    particlesList.Add(new LPParticle());
                }
            }

            // Floats per particle: 2 for position, plus 4 color, 1 lifetime, 1 weight, 2 velocity
            // and 1 user data when enabled. With colors and velocities on, that is 2+4+2 = 8.
            int floatsPerParticle = 0;
            floatsPerParticle += 2;
            if (sys.GetColors)
            {
                floatsPerParticle += 4;
            }
            if (sys.GetLifeTimes)
            {
                floatsPerParticle += 1;
            }
            if (sys.GetWeights)
            {
                floatsPerParticle += 1;
            }
            if (sys.GetVelocities)
            {
                floatsPerParticle += 2;
            }
            if (sys.GetUserData)
            {
                floatsPerParticle += 1;
            }
            // One extra float for the leading count slot. For example, 3 particles of 8 floats
            // give 3*8+1 = 25.
            int particleDetailsLength = selectedParticlesCount * floatsPerParticle + 1;
            if (particleDetails.Length < particleDetailsLength)
            {
                particleDetails = new float[(int)(particleDetailsLength * 1.5f)];
            }

            Marshal.Copy(particleDetailsIntPtr, particleDetails, 0, particleDetailsLength);//索引0为实际粒子数量

            // Details are stored in blocks, one attribute at a time: all positions, then all
            // colors, lifetimes, weights, velocities and user data. For example, 3 particles with
            // colors and velocities have positions at 1..6, colors at 7..18 and velocities at
            // 19..24.
            int startingIndex = 1;
            for (int j = 0; j < selectedParticlesCount; j++)
            {
                particlesList[j].Position = new Vector3(particleDetails[startingIndex + j * 2],
                    particleDetails[startingIndex + j * 2 + 1]);
            }

            startingIndex += selectedParticlesCount * 2;
            if (sys.GetColors)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j]._Color = new Color(particleDetails[startingIndex + j * 4],
                        particleDetails[startingIndex + j * 4 + 1], particleDetails[startingIndex + j * 4 + 2],
                        particleDetails[startingIndex + j * 4 + 3]);
                }
                startingIndex += selectedParticlesCount * 4;
            }
            if (sys.GetLifeTimes)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j].LifeTime = particleDetails[startingIndex + j];
                }
                startingIndex += selectedParticlesCount;
            }
            if (sys.GetWeights)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j].Weight = particleDetails[startingIndex + j];
                }
                startingIndex += selectedParticlesCount;
            }
            if (sys.GetVelocities)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j].Velocity = new Vector3(particleDetails[startingIndex + j * 2],
                        particleDetails[startingIndex + j * 2 + 1]);
                }
                startingIndex += selectedParticlesCount * 2;
            }
            if (sys.GetUserData)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j].UserData = (int)particleDetails[startingIndex + j];
                }
            }
            if (sys.GetUserData)
            {
                for (int j = 0; j < selectedParticlesCount; j++)
                {
                    particlesList[j].UserData = (int)particleDetails[startingIndex + j];

                }
            }

            // NaN or infinite squared speeds are skipped so a single bad particle cannot spoil the
            // total.
            for(int j = 0; j < particlesList.Count; j++)
            {
                if (float.IsNaN(particlesList[j].Velocity.sqrMagnitude) || float.IsInfinity(particlesList[j].Velocity.sqrMagnitude))
                {
                    continue;
                }
                velocity += particlesList[j].Velocity.sqrMagnitude;
            }
        }

        // Both limits use strict greater-than, so exactly 10 particles with the default limit does
        // not start the sound.
        if (particleCount > particleNumLimit && velocity > particleVelocityLimit)
        {
            if (liquidSound != null&&!isPlaying)
            {
                if (needPlayEnd)
                {
                    if (!liquidSound.IsPlaying())
                    {
                        // The volume is refreshed from BootStrap's soundVolume on every start.
                        liquidSound.setVolume(ABootStrap.GetInstance<Game.BootStrap>().soundVolume);
                        liquidSound.handle(EmitterGameEvent.None, gameObject);
                        isPlaying = true;
                    }
                }
                else
                {
                    liquidSound.setVolume(ABootStrap.GetInstance<Game.BootStrap>().soundVolume);
                    liquidSound.handle(EmitterGameEvent.None, gameObject);
                    isPlaying = true;
                }
                
            }
        }
        else if (liquidSound != null && !float.IsNaN(velocity) && !float.IsInfinity(velocity))
        {
            // This branch is reached only when the summed velocity is finite; a NaN or infinite
            // total leaves the current state unchanged. With needPlayEnd set, the stop call and
            // the reset of isPlaying wait until the event has ended on its own; otherwise the
            // sound is stopped on every step that is below the limits.
            if (needPlayEnd)
            {
                if (!liquidSound.IsPlaying())
                {
                    AudioManager.instance.stopSound(liquidSound);
                    isPlaying = false;
                }
            }
            else
            {
                AudioManager.instance.stopSound(liquidSound);
                isPlaying = false;
            }
            
        }
    }
}
