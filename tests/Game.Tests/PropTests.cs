/*
 * Builds small scenes of props in a liquid world, using the world, scene and child members of the
 * LiquidWorldTests base class, and checks how each prop reacts. Each test builds its objects
 * inside a scene callback, pours a particle at a prop's trigger box with pour, steps frames for
 * the length given by wait, then asserts on sprites, sensors, motors, meshes or fired events.
 * EventManager actions added in a test collect event payloads so the order and count of events can
 * be asserted. Contacts and clicks are simulated through Player, so reactions to collisions are
 * checked without moving bodies into each other.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Props that wake up when liquid reaches them (J23). Particles are put where the liquid would be.
    /// </summary>
    public class PropTests : LiquidWorldTests
    {
        static void pour(Vector2 at)
        {
            // Creates one particle at the given point in the world's first particle system; all
            // other arguments stay the same on every call.
            LPAPIParticles.CreateParticleInSystem(world.getParticle(0).GetPtr(), 0, at.x, at.y, 0, 0, 0, 0, 255, 255, 0);
        }

        static int wait()
        {
            // Frames to step so liquid has stayed in a trigger for the BootStrap trigger time:
            // triggerTime divided by the fixed step, rounded up, plus two, e.g. 0.5 / 0.02 = 25
            // gives 27.
            return (int)System.Math.Ceiling(ABootStrap.GetInstance<BootStrap>().triggerTime / Time.fixedDeltaTime) + 2;
        }

        [Fact]
        public void J23_the_ladle_unlocks_after_water_fades_in_and_follows_the_pointer_while_held()
        {
            Ladle ladle = null;
            scene(() =>
            {
                GameObject go = new GameObject("ladle");
                // Built inactive and activated only after the fields are set, so the ladle's
                // start-up code, which Unity runs on activation, already sees its joint, trigger
                // and sprite.
                go.SetActive(false);
                ladle = go.AddComponent<Ladle>();
                ladle.mj = go.AddComponent<LPJointMouse>();
                ladle.trigger = child(go, "tank", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>();
                // The tank trigger sits at (0, -3), where the particle is poured.
                ladle.trigger.transform.position = new Vector3(0, -3, 0);
                ladle.sprite = child(go, "sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
                ladle.sprite.gameObject.SetActive(false);
                go.SetActive(true);
            });
            List<object> camera = new List<object>();
            // Both event ids are recorded in one list so the order 508 then 509 can be checked.
            EventManager.addAction(508, o => camera.Add(508));
            EventManager.addAction(509, o => camera.Add(509));
            Player.Frame();
            // The sprite starts fully transparent and reaches alpha 1 only within 55 frames after
            // the ladle unlocks.
            Assert.Equal(0f, ladle.sprite.color.a);
            pour(new Vector2(0, -3));
            Player.Frame(wait());
            Assert.True(ladle.getActive() && ladle.sprite.gameObject.activeSelf);
            Player.Frame(55);
            Assert.Equal(1f, ladle.sprite.color.a);

            Player.Mouse(new Vector3(Screen.width / 2f - 40, Screen.height / 2f + 30, 0));
            ladle.OnPointerDown(null);
            Player.Frame();
            // Expected point: the mouse projected at depth 20 in front of the main camera; while
            // held, the ladle's x and y match it.
            Vector3 held = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 20));
            Assert.Equal(new Vector2(held.x, held.y), (Vector2)ladle.transform.position);
            ladle.OnPointerUp(null);
            // After release, moving the mouse no longer moves the ladle.
            Player.Mouse(new Vector3(Screen.width / 2f + 100, Screen.height / 2f, 0));
            Player.Frame();
            Assert.Equal(new Vector2(held.x, held.y), (Vector2)ladle.transform.position);
            Assert.Equal(new List<object> { 508, 509 }, camera);
        }

        [Fact]
        public void J23_the_fish_fades_in_after_water_dies_on_an_animal_and_the_heart_and_dinosaur_react_to_animals()
        {
            Fish fish = null, rescued = null;
            GameObject heart = null, dino = null, animal = null;
            TriggerEvent egg = null;
            scene(() =>
            {
                // The first fish's water trigger ends up at (0, -2), where the particle is poured;
                // the rescued fish, at x 30, gets no water.
                fish = makeFish("fish", new Vector3(0, 0, 0));
                rescued = makeFish("rescued", new Vector3(30, 0, 0));
                heart = new GameObject("heart", typeof(BoxCollider2D));
                heart.AddComponent<CheckFishInHert>();
                GameObject nest = new GameObject("nest");
                // The egg trigger is a sprite trigger that the dinosaur resumes when it touches an
                // animal.
                egg = child(nest, "egg", typeof(LPFixtureBox)).AddComponent<TriggerEvent>();
                egg.triggerType = E_TriggerType.SPRITE_TRIGGER;
                dino = new GameObject("dino", typeof(BoxCollider2D));
                dino.AddComponent<Dinosaur>().eggTrigger = egg;
                animal = new GameObject("animal", typeof(BoxCollider2D));
                animal.tag = "Animal";
            });
            List<object> heartEvents = new List<object>();
            EventManager.addAction(20022, o => heartEvents.Add(o));
            Player.Frame();
            Assert.Equal(0f, fish.sprite.material.color.a);
            // The fish fades in within 55 frames after its trigger wakes.
            pour(new Vector2(0, -2));
            Player.Frame(wait() + 55);
            Assert.Equal(1f, fish.sprite.material.color.a);

            // Touching an object tagged Animal kills the fish: its live sprite is disabled and its
            // dead sprite is fully opaque.
            Player.Contact(fish.gameObject, animal);
            Assert.True(fish.isDead);
            Assert.False(fish.sprite.enabled);
            Assert.Equal(1f, fish.deadSprite.material.color.a);
            // The heart fires event 20022 once for the living rescued fish and not again for the
            // dead fish.
            Player.Contact(heart, rescued.gameObject);
            Assert.Single(heartEvents);
            Player.Contact(heart, fish.gameObject);
            Assert.Single(heartEvents);
            // After 255 frames both fish objects are destroyed and read as null through Unity's
            // equality.
            Player.Frame(255);
            Assert.True(fish == null && rescued == null);

            // A contact with an untagged object leaves the egg inactive; only the Animal tag
            // resumes it.
            Player.Contact(dino, new GameObject("stone", typeof(BoxCollider2D)));
            Assert.False(egg.IsResumeActive);
            Player.Contact(dino, animal);
            Assert.True(egg.IsResumeActive);
        }

        static Fish makeFish(string name, Vector3 at)
        {
            GameObject go = new GameObject(name, typeof(BoxCollider2D));
            go.transform.position = at;
            go.tag = "Animal";
            Fish fish = go.AddComponent<Fish>();
            fish.sprite = child(go, "live", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            fish.deadSprite = child(go, "dead", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            fish.trigger = child(go, "water", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>();
            fish.trigger.transform.localPosition = new Vector3(0, -2, 0);
            // The live sprite starts transparent so fading in can be measured from alpha 0.
            fish.sprite.material.color = new Color(1, 1, 1, 0);
            return fish;
        }

        static T car<T>(string name, float x) where T : ToyCar
        {
            GameObject go = new GameObject(name);
            go.transform.position = new Vector3(x, 0, 0);
            T car = go.AddComponent<T>();
            // Each wheel gets a body and a wheel joint; the bodies are initialised with the world
            // so the joints have bodies to attach to.
            car.frontwheel = child(go, "front", typeof(LPBody), typeof(LPJointWheel)).GetComponent<LPJointWheel>();
            car.backwheel = child(go, "back", typeof(LPBody), typeof(LPJointWheel)).GetComponent<LPJointWheel>();
            // The lid and tank boxes share collision group 1 and the pipe and outlet boxes group
            // 2, and the tests find lid and pipe by these child names.
            child(go, "lid", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>().CollisionGroupIndex = 1;
            child(go, "pipe", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>().CollisionGroupIndex = 2;
            car.tankTrigger = child(go, "tank", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>();
            car.tankTrigger.CollisionGroupIndex = 1;
            car.tankTrigger.transform.localPosition = new Vector3(0, 5, 0);
            car.pipeTrigger = child(go, "outlet", typeof(LPFixtureBox)).GetComponent<LPFixtureBox>();
            car.pipeTrigger.CollisionGroupIndex = 2;
            // The brake child carries two fixture boxes, all of which the toy car turns into
            // sensors when it starts.
            car.brake = child(go, "brake", typeof(LPFixtureBox), typeof(LPFixtureBox));
            car.frontwheel.GetComponent<LPBody>().Initialise(world);
            car.backwheel.GetComponent<LPBody>().Initialise(world);
            return car;
        }

        [Fact]
        public void J23_toy_car_and_bicycle_start_after_the_pipe_trigger_and_stop_on_the_box_trigger()
        {
            ToyCar toy = null;
            Bicycle bike = null;
            GameObject stopper = null, cart = null;
            scene(() =>
            {
                toy = car<ToyCar>("toycar", 0);
                bike = car<Bicycle>("bike", 20);
                cart = new GameObject("cart", typeof(BoxCollider2D));
                stopper = new GameObject("stopper", typeof(BoxCollider2D));
                stopper.AddComponent<BoxcolliderTriger>().Colloder = cart.GetComponent<BoxCollider2D>();
            });
            List<object> colours = new List<object>();
            EventManager.addAction((int)GameState.GAME_TRIGGER_STATE, o => colours.Add(o));
            Player.Frame();
            pour(new Vector2(0, 0));
            // One particle per vehicle, at the toy car's x 0 and the bike's x 20.
            pour(new Vector2(20, 0));
            Player.Frame(wait());
            LPFixtureBox lid = toy.transform.Find("lid").GetComponent<LPFixtureBox>();
            // A started toy car has its pipe and brake boxes as sensors, its lid solid and both
            // wheel motors on, and fires the trigger state event twice with the same payload.
            Assert.True(toy.transform.Find("pipe").GetComponent<LPFixtureBox>().IsSensor);
            Assert.All(toy.brake.GetComponents<LPFixtureBox>(), b => Assert.True(b.IsSensor));
            Assert.False(lid.IsSensor);
            Assert.True(toy.frontwheel.HasMotor && toy.backwheel.HasMotor);
            Assert.Equal(new List<object> { "255,0,142,100", "255,0,142,100" }, colours);
            // The bicycle ends the other way round: its lid becomes a sensor, its pipe stays
            // solid, and the bicycle sound plays.
            Assert.True(bike.transform.Find("lid").GetComponent<LPFixtureBox>().IsSensor);
            Assert.False(bike.transform.Find("pipe").GetComponent<LPFixtureBox>().IsSensor);
            Assert.True(ABootStrap.GetInstance<BootStrap>().bicycleSound.IsPlaying());

            // The stopper reacts to the cart collider it was given: one frame later every wheel
            // motor is off and the toy car's lid is a sensor.
            Player.Contact(stopper, cart);
            Player.Frame();
            Assert.False(toy.frontwheel.HasMotor || toy.backwheel.HasMotor || bike.frontwheel.HasMotor);
            Assert.True(lid.IsSensor);
        }

        [Fact]
        public void J23_the_cat_fades_when_its_gate_opens_and_the_tunnel_builds_its_walls_from_the_chain_shapes()
        {
            GameObject cat = null, tunnel = null;
            GateEvent gate = null;
            scene(() =>
            {
                GameObject door = new GameObject("door");
                gate = child(door, "gate", typeof(BoxCollider2D), typeof(LPFixtureBox)).AddComponent<GateEvent>();
                // canClick lets the gate open from the simulated click.
                gate.canClick = true;
                // The cat carries a box collider and two poly fixtures; its bg child is the
                // renderer that fades.
                cat = new GameObject("cat", typeof(BoxCollider2D), typeof(LPFixturePoly), typeof(LPFixturePoly));
                cat.AddComponent<Cat>().Trigger = gate;
                child(cat, "bg", typeof(SpriteRenderer));
                tunnel = new GameObject("tunnel");
                tunnel.transform.position = new Vector3(50, 0, 0);
                // The first chain, three points up to y 6, becomes leftPath; the second, two
                // points, becomes rightPath.
                tunnel.AddComponent<LPFixtureChainShape>().pointsList = new List<Vector3> { new Vector3(0, 0), new Vector3(0, 2), new Vector3(0, 6) };
                tunnel.AddComponent<LPFixtureChainShape>().pointsList = new List<Vector3> { new Vector3(1, 0), new Vector3(1, 6) };
                tunnel.AddComponent<DrawTunnel>();
            });
            Player.Frame();
            Renderer bg = cat.transform.Find("bg").GetComponent<Renderer>();
            // Before the gate opens the cat stays active with its collider enabled.
            Player.Frame(10);
            Assert.True(cat.activeSelf);
            Assert.True(cat.GetComponent<BoxCollider2D>().enabled);

            Player.Click(gate.gameObject);
            // 25 frames after the gate opens the collider is off and bg is partly faded; 30 frames
            // later the cat is inactive.
            Player.Frame(25);
            Assert.False(cat.GetComponent<BoxCollider2D>().enabled);
            Assert.True(bg.material.color.a > 0 && bg.material.color.a < 1);
            Player.Frame(30);
            Assert.False(cat.activeSelf);

            Mesh left = tunnel.transform.Find("leftPath").GetComponent<MeshFilter>().mesh;
            Mesh right = tunnel.transform.Find("rightPath").GetComponent<MeshFilter>().mesh;
            // Each chain point gives two vertices 0.3 apart: 3 points give 6 and 2 points give 4;
            // vertex i and vertex 5 - i flank point i, so vertex 0 is at -0.15 and vertex 5 at
            // +0.15.
            Assert.Equal(6, left.vertices.Length);
            // Each pair of neighbouring points forms a quad of two triangles, e.g. (0,1,5) and
            // (1,4,5) between the first two points.
            Assert.Equal(new[] { 0, 1, 5, 1, 4, 5, 1, 2, 4, 2, 3, 4 }, left.triangles);
            Assert.Equal(new Vector3(-0.15f, 0, 0), left.vertices[0]);
            Assert.Equal(new Vector3(0.15f, 0, 0), left.vertices[5]);
            // The v coordinate is the distance along the chain over its length, e.g. point 1 at y
            // 2 of 6 gives 1/3; vertex 3 sits at the far end on the other side, giving (1, 1).
            Assert.Equal(new Vector2(0, 1 / 3f), left.uv[1]);
            Assert.Equal(new Vector2(1, 1), left.uv[3]);
            Assert.Equal(4, right.vertices.Length);
        }
    }
}
