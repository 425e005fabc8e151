/*
 * Checks liquid triggers, gates, pumps, emitters and portals by building a small scene in scene(),
 * stepping time with Player.Frame and reading particle lists from world.getParticle. Liquid is
 * placed by hand with pour or direct particle creation, then the tests assert on gate state,
 * renderers, events sent through EventManager and particle counts or velocities. Waits for trigger
 * timing are converted to frame counts by framesPast from BootStrap.triggerTime. The portal helper
 * builds the gate-plus-mouth hierarchy used by the pairing test, which clears the TransMitManger
 * singleton first so no earlier pairing carries over.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Liquid triggers, gates, pumps, emitters and portals (J19-J22). The stand-in does not make liquid flow, so a
    /// test puts particles where the liquid would be.
    /// </summary>
    public class LiquidTests : LiquidWorldTests
    {
        /// <summary>
        /// Creates count particles in the given system in a row along x, 0.05 apart, starting at at
        /// with zero velocity. For example pour(0, (5,0)) adds particles at x 5, 5.05 and 5.1, all
        /// at y 0.
        /// </summary>
        static void pour(int system, Vector2 at, int count = 3)
        {
            // The system index selects which particle list the new particles join, and so which
            // list the asserts must read.
            LPParticleSystem sys = world.getParticle(system);
            for (int i = 0; i < count; i++)
            {
                LPAPIParticles.CreateParticleInSystem(sys.GetPtr(), 0, at.x + i * 0.05f, at.y, 0, 0, 0, 0, 255, 255, 0);
            }
        }

        /// <summary>
        /// Rounds the wait up to whole fixed steps and adds two frames of margin; with a 0.02 step,
        /// one second gives 50 + 2 = 52 frames.
        /// </summary>
        static int framesPast(float seconds)
        {
            return (int)System.Math.Ceiling(seconds / Time.fixedDeltaTime) + 2;
        }

        [Fact]
        public void J19_liquid_held_in_a_gate_trigger_past_trigger_time_opens_the_sibling_gate_once()
        {
            // The gate and the trigger are siblings under one parent, which is how the trigger
            // finds the gate it opens.
            GameObject door = null;
            scene(() =>
            {
                door = new GameObject("door");
                child(door, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox), typeof(GateEvent));
                // controlSensor is asserted below to turn the trigger's fixture into a sensor
                // after the first frame.
                child(door, "trigger", typeof(LPFixtureBox), typeof(TriggerEvent)).GetComponent<TriggerEvent>().controlSensor = true;
            });
            GateEvent gate = door.GetComponentInChildren<GateEvent>();
            TriggerEvent trigger = door.GetComponentInChildren<TriggerEvent>();
            // The first frame lets the components set themselves up before anything is checked.
            Player.Frame();
            Assert.True(trigger.GetComponent<LPFixtureBox>().IsSensor);
            Assert.False(gate.IsOpen);

            float wait = ABootStrap.GetInstance<BootStrap>().triggerTime;
            pour(0, Vector2.zero);
            // Five frames short of framesPast is still before triggerTime, so the gate must stay
            // shut; the next five frames cross it.
            Player.Frame(framesPast(wait) - 5);
            Assert.False(gate.IsOpen);
            Player.Frame(5);
            Assert.True(gate.IsOpen);
            // Once fired, the trigger reports a resumable state and stops checking, so the liquid
            // still inside does not fire it again.
            Assert.True(trigger.IsResumeActive);
            Assert.False(trigger.CheckTrigger);

            // A second full wait with liquid still present leaves the gate open, showing it opened
            // only once.
            Player.Frame(framesPast(wait));
            Assert.True(gate.IsOpen);
        }

        [Fact]
        public void J19_a_background_trigger_pours_its_liquid_once_shows_its_sprite_and_makes_its_item_pickable()
        {
            // The item becomes pickable only when the background shows; the water group at x 5 in
            // system 1 is what the trigger pours.
            GameObject shelf = null;
            scene(() =>
            {
                shelf = new GameObject("shelf", typeof(BoxCollider2D));
                PickItemEvent item = shelf.AddComponent<PickItemEvent>();
                item.pickConditon = E_PickCond.BG_SHOW;
                GameObject water = child(shelf, "water");
                water.transform.position = new Vector3(5, 0, 0);
                water.AddComponent<LPParticleGroupCircle>().ParticleSystemImIn = 1;
                GameObject trigger = child(shelf, "trigger", typeof(LPFixtureBox));
                TriggerEvent ev = trigger.AddComponent<TriggerEvent>();
                ev.triggerType = E_TriggerType.BG_TRIGGER;
                // triggerOnce is off and loopTime is short, yet the test expects a single pour, so
                // repeated checks must not add more groups.
                ev.triggerOnce = false;
                ev.loopTime = 0.1f;
                // This is the only SpriteRenderer under the shelf, so the GetComponentInChildren
                // lookup below finds it.
                child(trigger, "bg", typeof(SpriteRenderer));
            });
            PickItemEvent pick = shelf.GetComponent<PickItemEvent>();
            SpriteRenderer bg = shelf.GetComponentInChildren<SpriteRenderer>();
            Player.Frame();
            Assert.False(bg.enabled);
            Assert.False(pick.canPick);
            // System 1 starts empty, proving the group is not poured at scene start.
            Assert.Empty(world.getParticle(1).Particles);

            // Liquid goes into system 0 at the trigger's origin; the poured group appears in
            // system 1.
            pour(0, Vector2.zero);
            Player.Frame(framesPast(ABootStrap.GetInstance<BootStrap>().triggerTime));
            int poured = world.getParticle(1).Particles.Count;
            Assert.True(poured > 0);
            Assert.True(bg.enabled);
            Assert.True(pick.canPick);

            // Twenty more frames with liquid still in the trigger must not change the count of
            // poured particles.
            Player.Frame(20);
            Assert.Equal(poured, world.getParticle(1).Particles.Count);
        }

        [Fact]
        public void J19_text_and_sprite_triggers_show_their_parents_and_a_check_empty_trigger_closes_its_gate_when_the_liquid_goes()
        {
            // Three triggers at x 0, 5 and 10 are kept apart so each pour below lands in only one
            // of them.
            GameObject sign = null, picture = null, door = null;
            scene(() =>
            {
                sign = new GameObject("sign", typeof(MeshRenderer));
                TriggerEvent text = child(sign, "trigger", typeof(LPFixtureBox)).AddComponent<TriggerEvent>();
                text.triggerType = E_TriggerType.TEXT_TRIGGER;
                picture = new GameObject("picture", typeof(SpriteRenderer));
                picture.transform.position = new Vector3(5, 0, 0);
                // The text trigger also drives the picture's sprite trigger through hideTrigger,
                // which carries the red material.
                text.hideTrigger = child(picture, "trigger", typeof(LPFixtureBox)).AddComponent<TriggerEvent>();
                text.hideTrigger.triggerType = E_TriggerType.SPRITE_TRIGGER;
                text.hideTrigger.ActiveMterial = new Material { color = Color.red };
                door = new GameObject("door");
                door.transform.position = new Vector3(10, 0, 0);
                child(door, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                TriggerEvent drain = child(door, "trigger", typeof(LPFixtureBox)).AddComponent<TriggerEvent>();
                drain.controlSensor = true;
                // checkEmpty with repeated checks lets this trigger close its gate again once its
                // liquid is gone.
                drain.checkEmpty = true;
                drain.triggerOnce = false;
                drain.loopTime = 0.1f;
            });
            Player.Frame();
            // The sprite is turned off after setup so that its being enabled later is visible.
            picture.GetComponent<SpriteRenderer>().enabled = false;
            GateEvent gate = door.GetComponentInChildren<GateEvent>();
            Assert.False(sign.GetComponent<MeshRenderer>().enabled);
            pour(0, Vector2.zero);
            pour(0, new Vector2(5, 0));
            pour(0, new Vector2(10, 0));
            // The wait covers triggerTime plus one loopTime of 0.1 s.
            Player.Frame(framesPast(ABootStrap.GetInstance<BootStrap>().triggerTime + 0.1f));
            Assert.True(sign.GetComponent<MeshRenderer>().enabled);
            Assert.True(picture.GetComponent<SpriteRenderer>().enabled);
            Assert.Equal(Color.red, picture.GetComponent<SpriteRenderer>().material.color);
            Assert.True(gate.IsOpen);
            Player.Frame(12);
            Assert.True(gate.IsOpen);

            // Each pour added three particles in order, so indices 6 to 8 are the ones poured at x
            // 10; removing them empties the drain trigger.
            world.getParticle(0).Particles.RemoveRange(6, 3);
            Player.Frame(12);
            Assert.False(gate.IsOpen);
        }

        [Fact]
        public void J20_a_click_on_a_gate_opens_it_toggles_its_target_sends_its_event_and_shows_its_sign_until_back_time()
        {
            GameObject door = null;
            scene(() =>
            {
                door = new GameObject("door");
                GateEvent gate = child(door, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                gate.canClick = true;
                // backTime is one second; the 55 frames waited below are taken to run past it.
                gate.backTime = 1f;
                gate.eventIDs = new[] { 9201 };
                // One event parameter per event ID; the listener receives the gate's GameObject,
                // as asserted after the click.
                gate.eventParams = new[] { "" };
                child(door, "target").AddComponent<Target>().source = door.transform;
            });
            GateEvent gate = door.GetComponentInChildren<GateEvent>();
            Target target = door.GetComponentInChildren<Target>();
            List<object> sent = new List<object>();
            // The listener collects every object sent on event 9201.
            EventManager.addAction(9201, o => sent.Add(o));
            Player.Frame();
            // A clickable gate shows a sign_open child before it is clicked.
            Assert.NotNull(gate.transform.Find("sign_open"));

            Player.Click(gate.gameObject);
            Assert.True(gate.IsOpen);
            Assert.True(target.isOpen);
            Assert.Equal(new object[] { gate.gameObject }, sent);
            // After one frame the sign changes from sign_open to sign_close.
            Player.Frame();
            Assert.Null(gate.transform.Find("sign_open"));
            Assert.NotNull(gate.transform.Find("sign_close"));

            // Once backTime has passed the gate closes and its sibling target closes with it.
            Player.Frame(55);
            Assert.False(gate.IsOpen);
            Assert.False(target.isOpen);
        }

        [Fact]
        public void J20_a_clickable_gate_with_an_animator_and_no_fixture_box_shows_its_sign_and_resumes_open()
        {
            GameObject door = null;
            scene(() =>
            {
                door = new GameObject("door");
                // No LPFixtureBox here; the gate carries an Animator instead, whose "open" bool is
                // checked below.
                child(door, "gate", typeof(BoxCollider2D), typeof(Animator)).AddComponent<GateEvent>().canClick = true;
                child(door, "target").AddComponent<Target>().source = door.transform;
            });
            GateEvent gate = door.GetComponentInChildren<GateEvent>();
            Player.Frame();
            Assert.NotNull(gate.transform.Find("sign_open"));

            // resumeOpenGate is started by hand, and two frames let it open the target, set the
            // animator and swap the sign.
            gate.StartCoroutine(gate.resumeOpenGate());
            Player.Frame(2);
            Assert.True(door.GetComponentInChildren<Target>().isOpen);
            Assert.True(gate.GetComponent<Animator>().GetBool("open"));
            Assert.NotNull(gate.transform.Find("sign_close"));
        }

        [Fact]
        public void J20_click_filters_pass_as_many_clicks_as_coded_a_box_reaching_a_cube_makes_its_gate_clickable_and_an_open_once_gate_locks()
        {
            GameObject root = null;
            scene(() =>
            {
                root = new GameObject("filters");
                MulEvent mul = child(root, "mul", typeof(BoxCollider2D)).AddComponent<MulEvent>();
                // num is 2 on the mul filter; together with the achieve filter, six clicks are
                // expected to send exactly three events.
                mul.num = 2;
                mul.eventIDs = new[] { 9202 };
                mul.eventParams = new[] { "mul" };
                AchieveEvent achieve = child(root, "achieve", typeof(BoxCollider2D)).AddComponent<AchieveEvent>();
                achieve.eventIDs = new[] { 9202 };
                achieve.eventParams = new[] { "achieve" };
                GateEvent gate = child(root, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                // The cube holds the plain gate so that a Box contact can make it clickable again.
                child(root, "cube", typeof(BoxCollider2D)).AddComponent<QubeDie>().openGate = gate;
                child(root, "box", typeof(BoxCollider2D)).tag = "Box";
                GateEvent once = child(root, "once", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                once.canClick = true;
                once.openOnce = true;
            });
            List<object> sent = new List<object>();
            EventManager.addAction(9202, o => sent.Add(o));
            Player.Frame();
            // GetComponentInChildren returns the first gate in child order, which is "gate", not
            // "once".
            GateEvent gate = root.GetComponentInChildren<GateEvent>();
            // Clicks are disabled first so that the later contact is what restores them.
            gate.disableClick();
            for (int i = 0; i < 3; i++)
            {
                Player.Click(root.transform.Find("mul").gameObject);
                Player.Click(root.transform.Find("achieve").gameObject);
            }
            Assert.Equal(3, sent.Count);
            Assert.False(gate.CanResponce);

            // Contact between the cube and the Box-tagged object makes the cube's gate respond to
            // clicks again.
            Player.Contact(root.transform.Find("cube").gameObject, root.transform.Find("box").gameObject);
            Assert.True(gate.CanResponce && gate.canClick);

            GateEvent once = root.transform.Find("once").GetComponent<GateEvent>();
            // An openOnce gate opens on the click and then stops responding.
            Player.Click(once.gameObject);
            Assert.True(once.IsOpen);
            Assert.False(once.CanResponce);
        }

        [Fact]
        public void J21_an_open_pump_pushes_the_liquid_in_its_box_and_an_open_emitter_pours_a_group_every_period()
        {
            Target pump = null, emitter = null;
            scene(() =>
            {
                // The pipe's fixture box at the origin is the region the pump pushes; the pump
                // sits one unit above it.
                GameObject pipe = new GameObject("pipe", typeof(LPFixtureBox));
                pump = child(pipe, "pump").AddComponent<Target>();
                pump.type = E_GateType.PUMP;
                pump.source = pipe.transform;
                pump.transform.position = new Vector3(0, 1, 0);
                GameObject tap = new GameObject("tap");
                tap.transform.position = new Vector3(10, 0, 0);
                // Emitted groups come from this system 2 group at x 10; the emitter one unit to
                // the right sets their direction.
                tap.AddComponent<LPParticleGroupCircle>().ParticleSystemImIn = 2;
                emitter = child(tap, "emitter").AddComponent<Target>();
                emitter.type = E_GateType.EMITTER;
                emitter.index = 2;
                emitter.frequency = 0.5f;
                emitter.source = tap.transform;
                emitter.transform.position = new Vector3(11, 0, 0);
            });
            // Three particles sit inside the pipe box, and a fourth, index 3, sits at x 3 outside
            // it.
            pour(0, Vector2.zero);
            pour(0, new Vector2(3, 0), 1);
            Player.Frame(3);
            // Before either target is opened nothing moves and system 2 stays empty.
            Assert.All(world.getParticle(0).Particles, p => Assert.Equal(Vector3.zero, p.Velocity));
            Assert.Empty(world.getParticle(2).Particles);

            // openTarget(0f) opens; the same call with false closes further down.
            pump.openTarget(0f);
            emitter.openTarget(0f);
            Player.Frame(10);
            List<LPParticle> water = world.getParticle(0).Particles;
            float strength = ABootStrap.GetInstance<BootStrap>().pumpStrength;
            // The push points along +y, from the pipe at the origin towards the pump at y 1, with
            // no x part.
            Assert.True(water[0].Velocity.y > 0 && water[0].Velocity.x == 0);
            // Particles inside the box get the same push, compared after scaling by pumpStrength
            // to three places.
            Assert.Equal(water[0].Velocity.y / strength, water[1].Velocity.y / strength, 3);
            // The particle outside the box is left alone.
            Assert.Equal(Vector3.zero, water[3].Velocity);
            List<LPParticle> poured = world.getParticle(2).Particles;
            int group = poured.Count;
            Assert.True(group > 0);
            // Emitted particles move at (1,0,0), from the tap at x 10 towards the emitter at x 11.
            Assert.Equal(new Vector3(1, 0, 0), poured[0].Velocity);
            Player.Frame(25);
            // Over 35 frames in all exactly two groups have been poured.
            Assert.Equal(2 * group, poured.Count);

            pump.openTarget(0f, false);
            emitter.openTarget(0f, false);
            Player.Frame();
            // The velocity is captured one frame after closing; thirty more frames must leave it
            // and the poured count unchanged.
            Vector3 pushed = water[0].Velocity;
            Player.Frame(30);
            Assert.Equal(pushed, water[0].Velocity);
            Assert.Equal(2 * group, poured.Count);
        }

        [Fact]
        public void J21_dragging_a_target_moves_it_to_the_pointer_and_shows_its_line_until_release()
        {
            Target target = null;
            DragEvent drag = null;
            scene(() =>
            {
                GameObject pipe = new GameObject("pipe");
                target = child(pipe, "target", typeof(LineRenderer)).AddComponent<Target>();
                target.source = pipe.transform;
                drag = child(pipe, "handle", typeof(BoxCollider2D)).AddComponent<DragEvent>();
                drag.target = target;
            });
            Player.Frame();
            // The pointer is moved 50 pixels right of the screen centre.
            Player.Mouse(new Vector3(Screen.width / 2f + 50, Screen.height / 2f, 0));
            Player.Frame();
            drag.OnDrag(null);
            // OnDrag places the target at the pointer's screen point pushed 25 units into depth.
            Vector3 expected = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 25));
            Assert.Equal(expected, target.transform.position);
            Assert.True(expected.x > 0);
            // Dragging shows the target's line and enables its LineRenderer.
            Assert.True(target.IsShowLine && target.GetComponent<LineRenderer>().enabled);
            Player.Frame();
            float offset = target.GetComponent<LineRenderer>().material.mainTextureOffset.x;
            Player.Frame();
            // Each frame the line's texture offset scrolls back by 20 times deltaTime.
            Assert.Equal(offset - 20 * Time.deltaTime, target.GetComponent<LineRenderer>().material.mainTextureOffset.x, 3);
            // Releasing the pointer hides the line again.
            drag.OnPointerUp(null);
            Assert.False(target.GetComponent<LineRenderer>().enabled);
        }

        // A portal as the scenes hold it: the clickable TRANS gate and the mouth that absorbs, whose box lies behind
        // its opening (the side away from the aim).
        static TransItem portal(string name, Vector3 at, Vector3 aim)
        {
            // The root is kept inactive while fields are set, so the components start only after
            // the whole portal is wired.
            GameObject root = new GameObject(name);
            root.SetActive(false);
            root.tag = "Trans";
            root.transform.position = at;
            GameObject gate = child(root, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox));
            GateEvent ge = gate.AddComponent<GateEvent>();
            ge.gateType = E_GateType.TRANS;
            ge.canClick = true;
            GameObject mouth = child(root, "mouth", typeof(LPFixtureBox));
            // The mouth box is moved 0.6 units against the aim; aiming left puts it at +0.6 x from
            // the root.
            mouth.GetComponent<LPFixtureBox>().Offset = -0.6f * (Vector2)aim;
            AbsorbsParticle absorbs = mouth.AddComponent<AbsorbsParticle>();
            // The aim child sits one unit along the aim and gives the exit point and direction.
            absorbs.target = child(mouth, "aim");
            absorbs.target.transform.localPosition = aim;
            TransItem item = root.AddComponent<TransItem>();
            item.box2D = gate.GetComponent<BoxCollider2D>();
            root.SetActive(true);
            return item;
        }

        [Fact]
        public void J22_left_and_right_clicks_pair_two_portals_that_pass_liquid_and_boxes_from_one_to_the_other()
        {
            TransItem a = null, b = null;
            GameObject crate = null;
            // Clearing the transmit singleton removes any portal pairing left by another test.
            Singleton<TransMitManger>.Instance.clear();
            scene(() =>
            {
                new GameObject("save").AddComponent<SaveGameObject>();
                // Portal A at x -5 aims left, so its mouth box lies at -5 + 0.6 = -4.4, where the
                // liquid is placed.
                a = portal("portalA", new Vector3(-5, 0, 0), Vector3.left);
                b = portal("portalB", new Vector3(5, 0, 0), Vector3.up);
                crate = new GameObject("crate", typeof(BoxCollider2D), typeof(LPFixtureBox), typeof(LPBody));
                crate.tag = "Box";
            });
            Player.Frame();
            LPParticleSystem water = world.getParticle(0);
            for (int i = 0; i < 3; i++)
            {
                // Three particles at x -4.4 and y 0, -0.1 and -0.2, moving at (2,0) with colour
                // (10,20,200,255).
                LPAPIParticles.CreateParticleInSystem(water.GetPtr(), 0, -4.4f, -0.1f * i, 2, 0, 10, 20, 200, 255, 0);
            }
            Player.Frame();
            // Before pairing the mouth absorbs nothing, so all particles stay at x -4.4.
            Assert.All(water.Particles, p => Assert.Equal(-4.4f, p.Position.x));

            // A left click makes A the first end of the pair; the right click (button 1) makes B
            // the second.
            Player.Click(a.transform.Find("gate").gameObject);
            Player.Click(b.transform.Find("gate").gameObject, 1);
            Assert.Equal(TransState.TRANSA, a.transState);
            Assert.Equal(TransState.TRANSB, b.transState);
            Assert.True(a.isOpen && b.isOpen);

            Player.Frame();
            // After one frame all three particles come out at portal B at x 5: the count is kept,
            // speed 2 is turned to B's upward aim and the colour survives.
            Assert.Equal(3, water.Particles.Count);
            foreach (LPParticle p in water.Particles)
            {
                Assert.True(Mathf.Abs(p.Position.x - 5) <= 0.1f && p.Position.y == 0);
                Assert.Equal(new Vector3(0, 2, 0), p.Velocity);
                Assert.Equal(new Color(10 / 255f, 20 / 255f, 200 / 255f, 1), p._Color);
            }

            // The Box-tagged crate touching A's mouth is destroyed and a new crate appears one
            // unit above B, at B's aim point.
            Player.Contact(crate, a.transform.Find("mouth").gameObject);
            Player.Frame();
            Assert.True(crate == null);
            GameObject moved = GameObject.Find("crate");
            Assert.Equal(new Vector3(5, 1, 0), moved.transform.position);
            System.IntPtr velocity = LPAPIBody.GetBodyLinearVelocity(moved.GetComponent<LPBody>().GetPtr());
            // The second float of the velocity, its y part, is 1, pointing along B's aim.
            Assert.Equal(1f, System.Runtime.InteropServices.Marshal.PtrToStructure<float>(velocity + 4));

            // A right click on A does not take B's place as the second end.
            Player.Click(a.transform.Find("gate").gameObject, 1);
            Assert.Equal(TransState.TRANSB, b.transState);
        }

        [Fact]
        public void J22_portal_boxes_solid_portals_and_a_box_trigger_that_opens_a_destroyer_wall()
        {
            GameObject box = null, falling = null, solid = null, stopper = null, cart = null;
            Destroyer wall = null;
            scene(() =>
            {
                box = new GameObject("box", typeof(BoxCollider2D), typeof(LPFixtureBox), typeof(LPBody));
                // A PortalBox touching a PortalBox-tagged object is destroyed and replaced at its
                // bornPoint, here (0,8,0).
                box.AddComponent<PortalBox>().bornPoint = new GameObject("born").transform;
                box.GetComponent<PortalBox>().bornPoint.position = new Vector3(0, 8, 0);
                solid = new GameObject("solid", typeof(LPFixtureBox));
                // The solid portal's exit object at x 20 is where a touching body reappears.
                solid.AddComponent<SolidProtal>().Other = new GameObject("exit");
                solid.GetComponent<SolidProtal>().Other.transform.position = new Vector3(20, 0, 0);
                falling = new GameObject("ball", typeof(BoxCollider2D), typeof(LPFixtureBox), typeof(LPBody));
                wall = new GameObject("wall", typeof(LPFixtureBox)).AddComponent<Destroyer>();
                wall.transform.position = new Vector3(-10, 0, 0);
                new GameObject("portal").AddComponent<PortalTransaction>().destroyWall = wall;
                cart = new GameObject("cart", typeof(BoxCollider2D));
                stopper = new GameObject("stopper", typeof(BoxCollider2D));
                // The stopper reacts only to contact with the cart's collider; the
                // PortalTransaction holds the wall it opens.
                stopper.AddComponent<BoxcolliderTriger>().Colloder = cart.GetComponent<BoxCollider2D>();
            });
            Player.Frame();
            GameObject mark = new GameObject("mark", typeof(BoxCollider2D));
            mark.tag = "PortalBox";
            Player.Contact(box, mark);
            Player.Frame();
            // Unity's equality treats a destroyed object as null, so this shows the box was
            // destroyed.
            Assert.True(box == null);
            Assert.Equal(new Vector3(0, 8, 0), GameObject.Find("box").transform.position);

            LPBody body = falling.GetComponent<LPBody>();
            // The body is initialised in the world first so its pointer exists for setting the
            // velocity.
            body.Initialise(world);
            LPAPIBody.SetBodyLinearVelocity(body.GetPtr(), 1, -5);
            Player.Contact(solid, falling);
            Player.Frame();
            Assert.True(falling == null);
            GameObject ball = GameObject.Find("ball");
            // The ball falling at (1,-5) reappears at (20,2,0) with vertical speed +5, its fall
            // turned upward.
            Assert.Equal(new Vector3(20, 2, 0), ball.transform.position);
            System.IntPtr velocity = LPAPIBody.GetBodyLinearVelocity(ball.GetComponent<LPBody>().GetPtr());
            Assert.Equal(5f, System.Runtime.InteropServices.Marshal.PtrToStructure<float>(velocity + 4));

            // Three particles are placed at the wall's position, x -10.
            pour(0, new Vector2(-10, 0));
            // Contact with anything other than the cart leaves the wall closed and the liquid in
            // place.
            Player.Contact(stopper, new GameObject("other", typeof(BoxCollider2D)));
            Player.Frame();
            Assert.False(wall.isOpen);
            Assert.Equal(3, world.getParticle(0).Particles.Count);
            Player.Contact(stopper, cart);
            Player.Frame();
            // Contact with the cart opens the wall, and every particle in system 0 is gone.
            Assert.True(wall.isOpen);
            Assert.Empty(world.getParticle(0).Particles);

            // With destroyItem on and a collider added, the wall destroys Destoryer-tagged objects
            // it touches.
            wall.destroyItem = true;
            wall.gameObject.AddComponent<BoxCollider2D>();
            GameObject rubble = new GameObject("rubble", typeof(BoxCollider2D), typeof(LPFixtureBox));
            rubble.tag = "Destoryer";
            Player.Contact(wall.gameObject, rubble);
            Player.Frame();
            Assert.True(rubble == null);
            // After closing, the wall opens again within 450 frames and closes within 60 more.
            wall.setOpen(false);
            Player.Frame(450);
            Assert.True(wall.isOpen);
            Player.Frame(60);
            Assert.False(wall.isOpen);
        }
    }
}
