/*
 * Moves water particles between two pipes. Each physics step, particles of the SHOW particle
 * system inside the right pipe box are read through the native particle API, destroyed, and
 * re-created at the other pipe's mouth, and then the same runs for the left pipe. absorbParticle
 * fills the shared particlesList with the particles' details and returns their count, and spawn
 * shifts and pushes the first that many entries back into the system.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using FrameWork;

namespace Game
{
    public class MariobrosPotal : MonoBehaviour
    {
        private LPFixtureBox leftPipeBox, rightPipeBox;


        Vector3 leftPoint, rightPoint;
        bool GetLifeTimes;
        bool GetWeights;
        bool GetVelocities;
        bool GetUserData;
        bool GetGroupData;
        LPManager lpman;
        private bool GetPositions = true;
        private bool GetColors = true;
        private IntPtr partsysptr;
        private IntPtr worldPtr;
        private LPParticleSystem sys;
        Vector2 directionLeft, directionRight;
        List<LPParticle> particlesList;
        /// <summary>
        /// Set only at the end of Start, so FixedUpdate does nothing until the pipe points,
        /// directions and native pointers exist.
        /// </summary>
        bool isActive;

        void Awake()
        {
            leftPipeBox = gameObject.F<LPFixtureBox>("Left");
            rightPipeBox = gameObject.F<LPFixtureBox>("Right");
            particlesList = new List<LPParticle>();
        }
        void Start()
        {
            leftPoint = gameObject.F("Left/point").transform.position;
            rightPoint = gameObject.F("Right/point").transform.position;

            directionLeft = (leftPoint - leftPipeBox.transform.position).normalized;
            directionRight = (rightPoint - rightPipeBox.transform.position).normalized;

            lpman = this.Boot<BootStrap>().LpManager;
            sys = lpman.getParticle((int)PolyID.SHOW);
            partsysptr = sys.GetPtr();
            worldPtr = lpman.GetPtr();

            GetPositions = true;
            // These flags are passed to GetSelectedParticlesDetails and also decide which blocks
            // absorbParticle parses, keeping the request and the parsing in step.
            GetColors = sys.GetColors;
            GetLifeTimes = sys.GetLifeTimes;
            GetWeights = sys.GetWeights;
            GetVelocities = sys.GetVelocities;
            GetUserData = sys.GetUserData;
            GetGroupData = sys.GetGroupData;
            isActive = true;
        }
        void Update()
        {

        }


        int absorbParticle(LPFixtureBox fixtureBox)
        {

            IntPtr detailsPtr = LPAPIParticleSystems.GetParticlesInShape(worldPtr, partsysptr,
                 fixtureBox.GetShape(), fixtureBox.transform.position.x, fixtureBox.transform.position.y, 0.0f);
            int[] sizearr = new int[1];
            // The returned buffer starts with an int count of the particles found in the shape.
            Marshal.Copy(detailsPtr, sizearr, 0, 1);
            int size = sizearr[0];

            float[] detailsarr = new float[0];
            if (size > 0)
            {
                int[] particleIndices = new int[size + 1];
                // The copy keeps the count at index 0 followed by the indices, and this
                // count-prefixed array is what the details and destroy calls receive.
                Marshal.Copy(detailsPtr, particleIndices, 0, size + 1);
                IntPtr particledetails = LPAPIParticles.GetSelectedParticlesDetails(partsysptr, particleIndices, true, GetColors, GetLifeTimes, GetWeights, GetVelocities, GetUserData);
                // particlesList only grows and is reused between calls; entries beyond size keep
                // older values, but spawn reads only the first size of them.
                if (particlesList.Count < size)
                {
                    while (particlesList.Count < size)
                    {
                        particlesList.Add(new LPParticle());
                    }
                }
                int sizePerPart = 0;
                sizePerPart += 2;//基础信息 
                if (GetColors)
                    sizePerPart += 4;
                if (GetLifeTimes)
                    sizePerPart += 1;
                if (GetWeights)
                    sizePerPart += 1;
                if (GetVelocities)
                    sizePerPart += 2;
                if (GetUserData)
                    sizePerPart += 1;
                // Example: 3 particles with colors only give sizePerPart 2 + 4 = 6 and datalen 3 *
                // 6 + 1 = 19, with positions at indices 1-6 and colors at 7-18.
                int datalen = size * sizePerPart + 1;
                if (detailsarr.Length < datalen)
                {
                    // Allocated at 1.5 times the needed length; since detailsarr is a new local on
                    // each call, this happens on every call that finds particles.
                    detailsarr = new float[(int)(datalen * 1.5f)];
                }
                Marshal.Copy(particledetails, detailsarr, 0, datalen);
                // Skips the first float of the details buffer. Each field then sits in its own
                // block of size entries, in the order positions, colors, lifetimes, weights,
                // velocities, user data.
                int offset = 1;
                if (GetPositions == true)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].Position = new Vector3(
                            detailsarr[offset + i * 2],
                            detailsarr[offset + i * 2 + 1]);
                    offset += size * 2;
                }


                if (GetColors)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i]._Color = new Color(
                            detailsarr[offset + i * 4],
                            detailsarr[offset + i * 4 + 1],
                            detailsarr[offset + i * 4 + 2],
                            detailsarr[offset + i * 4 + 3]);
                    offset += size * 4;
                }

                if (GetLifeTimes)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].LifeTime = detailsarr[offset + i];
                    offset += size;
                }

                if (GetWeights)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].Weight = detailsarr[offset + i];
                    offset += size;
                }
                if (GetVelocities)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].Velocity = new Vector3(
                            detailsarr[offset + i * 2],
                            detailsarr[offset + i * 2 + 1]);
                    offset += size * 2;
                }
                if (GetUserData)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].UserData = (int)detailsarr[offset + i];
                }

                if (GetUserData)
                {
                    for (int i = 0; i < size; i++)
                        particlesList[i].UserData = (int)detailsarr[offset + i];
                }
                // The originals are removed from the system and spawn re-creates them from the
                // copied details, so a particle leaves one pipe and appears at the other in the
                // same step.
                LPAPIParticles.DestroySelectedParticles(partsysptr, particleIndices);
            }

            return size;
        }
        /// <summary>
        /// tPosition is not used; particles keep their position relative to the source pipe's box,
        /// moved to the other pipe's mouth.
        /// </summary>
        void spawn(int partsNum, Vector3 tPosition, Vector2 tDirect)
        {

            if (partsNum > 0)
            {
                for (int i = 0; i < partsNum; i++)
                {
                    Vector3 pos = Vector3.zero;
                    if (tDirect.x < 0)
                    {
                        // When tDirect.x is negative, a particle 0.2 units left of the right box's
                        // center lands 0.2 units left of leftPoint, since pos is leftPoint minus
                        // that box's position.
                        pos = leftPoint - rightPipeBox.transform.position;
                    }
                    else
                    {
                        pos = rightPoint - leftPipeBox.transform.position;
                    }
                    particlesList[i].Position += pos;
                    if (tDirect.x < 0)
                    {
                        // Only the x velocity is overwritten, to 4 or -4 depending on direction;
                        // the y velocity and other fields come from the particlesList entry.
                        particlesList[i].Velocity.x = 4;
                    }
                    else
                    {
                        particlesList[i].Velocity.x = -4;
                    }
                    sys.CreateParticle(particlesList[i]);
                }
            }
        }
        void FixedUpdate()
        {
            if (isActive)
            {
                // The right pipe is emptied first and its particles refilled at the left, then the
                // left pipe, each with its own direction vector.
                int taken = absorbParticle(rightPipeBox);
                spawn(taken, rightPoint, directionRight);
                taken = absorbParticle(leftPipeBox);
                spawn(taken, leftPoint, directionLeft);
            }
        }
    }
}
