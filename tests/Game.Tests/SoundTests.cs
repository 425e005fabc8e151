/*
 * Builds small scenes with Stage.load, steps frames and asserts on each SoundEvent's IsPlaying.
 * The first test puts three detectors in one scene, a liquid spout, a motor-driven wheel and a
 * collider with a target, then changes what each one watches and checks that its sound follows.
 * The second clicks a gate whose sound starts on open and stops on close, switches BootStrap's
 * snapshot events, and presses the mouse to get the click sound and effect.
 */
using System.Collections.Generic;
using FMODUnity;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Sounds (J24): the emitter stand-in keeps whether each event plays.
    /// </summary>
    public class SoundTests
    {
        [Fact]
        public void J24_the_liquid_water_wheel_and_collider_detectors_start_and_stop_their_sounds()
        {
            LPManager world = null;
            LiquidSoundDetecor liquid = null;
            WaterWheelSoundDetector wheel = null;
            ColliderSoundDetector collider = null;
            GameObject ball = null;
            Stage.load(() =>
            {
                world = new GameObject("LPManager").AddComponent<LPManager>();
                liquid = new GameObject("spout", typeof(LPFixtureBox)).AddComponent<LiquidSoundDetecor>();
                liquid.liquidSound.eventPath = "liquid";
                // With a count limit of 2 and a velocity limit of 1, the three particles made
                // below are expected to start the sound; zeroing the velocity of two of them later
                // is expected to stop it.
                liquid.particleNumLimit = 2;
                liquid.particleVelocityLimit = 1f;
                liquid.transform.eulerAngles = new Vector3(0, 0, 90);
                liquid.GetComponent<LPFixtureBox>().Size = new Vector2(4, 0.5f);
                GameObject mill = new GameObject("mill", typeof(LPBody), typeof(LPJointWheel));
                mill.GetComponent<LPBody>().Initialise(world);
                wheel = mill.AddComponent<WaterWheelSoundDetector>();
                ball = new GameObject("ball", typeof(BoxCollider2D));
                collider = new GameObject("bell", typeof(BoxCollider2D)).AddComponent<ColliderSoundDetector>();
                collider.target = ball;
                collider.triggerSound.playEvent = EmitterGameEvent.TriggerEnter;
            });
            List<object> nails = new List<object>();
            // Collects every payload dispatched with id 20014, so the contacts below can be
            // counted.
            EventManager.addAction(20014, o => nails.Add(o));
            Player.Frame();
            LPParticleSystem water = world.getParticle(0);
            for (int i = 0; i < 3; i++)
            {
                // Three particles, with one argument stepping down by 0.5 each pass (1.5, 1.0,
                // 0.5) and all other arguments the same.
                LPAPIParticles.CreateParticleInSystem(water.GetPtr(), 0, 0, 1.5f - i * 0.5f, 0, -1, 0, 0, 255, 255, 0);
            }
            // as the options do when the sound slider is set to 30%
            ABootStrap.GetInstance<BootStrap>().changeSoundVolume(0.3f);
            Player.Frame();
            Assert.True(liquid.liquidSound.IsPlaying());
            // The emitter is found by the name "SoundEvent " plus the event path, and its Volume
            // is expected to carry the 0.3 passed to changeSoundVolume.
            Assert.Equal(0.3f, GameObject.Find("SoundEvent liquid").GetComponent<StudioEventEmitter>().Volume);
            water.Particles[0].Velocity = Vector3.zero;
            water.Particles[1].Velocity = Vector3.zero;
            Player.Frame();
            Assert.False(liquid.liquidSound.IsPlaying());

            wheel.GetComponent<LPJointWheel>().HasMotor = true;
            Player.Frame();
            Assert.True(wheel.sound.IsPlaying());
            wheel.GetComponent<LPJointWheel>().HasMotor = false;
            Player.Frame();
            Assert.False(wheel.sound.IsPlaying());

            // A body other than the target: the trigger sound stays off, yet exactly one payload
            // reaches the id 20014 listener.
            Player.Contact(collider.gameObject, new GameObject("bike_01", typeof(BoxCollider2D)));
            Assert.False(collider.triggerSound.IsPlaying());
            Assert.Single(nails);
            Player.Contact(collider.gameObject, ball);
            Assert.True(collider.triggerSound.IsPlaying());
        }

        [Fact]
        public void J24_gate_clicks_play_and_stop_their_sounds_snapshots_switch_and_a_click_plays_the_click_sound_and_effect()
        {
            GateEvent gate = null;
            Stage.load(() =>
            {
                GameObject door = new GameObject("door");
                gate = new GameObject("gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                gate.transform.SetParent(door.transform);
                SoundEvent creak = new SoundEvent();
                creak.playEvent = EmitterGameEvent.ClickOpenEvent;
                creak.stopEvent = EmitterGameEvent.ClickCloseEvent;
                gate.soundEvents = new[] { creak };
                MouseEffect effect = new GameObject("effects").AddComponent<MouseEffect>();
                effect.clickEffect = new GameObject("star");
                // Besides the effects holder, the scene also gets a GameObject named MouseEffect
                // with a 3D BoxCollider.
                new GameObject("MouseEffect").AddComponent<BoxCollider>();
            });
            BootStrap boot = ABootStrap.GetInstance<BootStrap>();
            Player.Frame();
            SoundEvent creaking = gate.soundEvents[0];
            Player.Click(gate.gameObject);
            Assert.True(creaking.IsPlaying());
            Player.Frame(2);
            // The second click, two frames after the first, is expected to stop the creak that the
            // first click started.
            Player.Click(gate.gameObject);
            Assert.False(creaking.IsPlaying());

            boot.playSnapEvent(1);
            Assert.True(boot.tvEventSnap.IsPlaying());
            boot.playSnapEvent(2);
            Assert.False(boot.tvEventSnap.IsPlaying());
            Assert.True(boot.gameEventSnap.IsPlaying());

            // The click sound is stopped and action mode turned off first, so the assert below
            // passes only if this press and release starts the sound again.
            boot.clickSound.stop();
            boot.onActionMode = false;
            Player.Mouse(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            // Button up, down, then up across three frames gives one full press and release at the
            // screen centre.
            Player.MouseButton(0, false);
            Player.Frame();
            Player.MouseButton(0, true);
            Player.Frame();
            Player.MouseButton(0, false);
            Player.Frame();
            Assert.True(boot.clickSound.IsPlaying());
            // Unity names an instantiated copy after its source plus "(Clone)", so this finds a
            // spawned star.
            Assert.NotNull(GameObject.Find("star(Clone)"));
        }
    }
}
