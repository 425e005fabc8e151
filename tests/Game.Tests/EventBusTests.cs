/*
 * Exercises the event bus with small probe types. A controller and an entity both listen for id
 * 9001, another entity's controller registers late, a command stores its last parameters in a
 * static field, and a loop counts its runs. Each test starts from Stage.load with an empty setup
 * and drives frames and clicks through Player. The click tests cover BaseEvent in two modes:
 * dispatching its event ids to registered actions, and sending a command instead.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class ProbeController : BaseController
    {
        public List<object[]> received = new List<object[]>();
        public override List<int> EventList { get { return new List<int> { 9001 }; } }
        public override void handleEvent(int eventID, params object[] paramList) { received.Add(paramList); }
    }

    public class LateController : BaseController
    {
    }

    public class ProbeEntity : BaseEntity
    {
        public List<int> received = new List<int>();
        public override List<int> EventList { get { return new List<int> { 9001 }; } }
        public override System.Type ControllerType { get { return typeof(ProbeController); } }
        public override void handleEvent(int eventID, params object[] paramList) { received.Add(eventID); }
    }

    public class ProbeCommand : ICommand
    {
        /// <summary>
        /// Static, so it carries over between tests; the command click test clears it before each
        /// click it checks.
        /// </summary>
        public static object[] last;
        public void execute(params object[] paramList) { last = paramList; }
    }

    public class ProbeLoop : BaseLoop
    {
        public int count;
        public override void loop() { count++; }
    }

    public class EventBusTests
    {
        [Fact]
        public void J32_entity_and_controller_receive_dispatched_events_while_enabled()
        {
            Stage.load(() => { });
            ProbeController controller = new ProbeController();
            EventManager.registerController(controller);
            ProbeEntity entity = Stage.make("probe").AddComponent<ProbeEntity>();

            // One dispatch reaches both: the entity binds to the controller of the type it names,
            // and both handle 9001.
            EventManager.dispatchEvent(9001, "a");

            Assert.Same(entity, controller.CurrentEntity);
            Assert.Same(controller, entity.Controller);
            Assert.Equal("a", controller.received[0][0]);
            Assert.Equal(new List<int> { 9001 }, entity.received);

            // Once the entity is inactive it gets no more events and the controller drops it as
            // current entity, but the controller still handles the second dispatch.
            entity.gameObject.SetActive(false);
            EventManager.dispatchEvent(9001, "b");
            Assert.Single(entity.received);
            Assert.Null(controller.CurrentEntity);
            Assert.Equal(2, controller.received.Count);
        }

        [Fact]
        public void J32_an_entity_enabled_before_its_controller_is_handed_to_it_on_registration()
        {
            Stage.load(() => { });
            // One that was enabled and disabled again before the controller came is not handed over.
            LateEntity gone = Stage.make("gone").AddComponent<LateEntity>();
            gone.gameObject.SetActive(false);
            // Only this entity is enabled when the controller registers, so it must be the one
            // handed over.
            LateEntity entity = Stage.make("late").AddComponent<LateEntity>();
            LateController controller = new LateController();

            EventManager.registerController(controller);

            Assert.Same(entity, controller.CurrentEntity);
        }

        public class LateEntity : BaseEntity
        {
            public override System.Type ControllerType { get { return typeof(LateController); } }
        }

        [Fact]
        public void J32_commands_are_found_by_type_and_loops_run_in_fixed_update_while_running()
        {
            Stage.load(() => { });
            // The command is found by its type and receives the parameters as given, 1 then "x".
            EventManager.dispatchCmd<ProbeCommand>(1, "x");
            Assert.Equal(new object[] { 1, "x" }, ProbeCommand.last);

            // The loop counts once per frame while IsRunning is set: three running frames then two
            // stopped ones leave the count at 3.
            ProbeLoop loop = new ProbeLoop { LoopInFixed = true, IsRunning = true };
            EventManager.addLoop(loop);
            Player.Frame(3);
            loop.IsRunning = false;
            Player.Frame(2);
            Assert.Equal(3, loop.count);
        }

        [Fact]
        public void J32_clicking_a_base_event_dispatches_its_ids_unless_masked_or_filtered()
        {
            Stage.load(() => { });
            SwitchEvent trigger = Stage.make("switch").AddComponent<SwitchEvent>();
            trigger.eventIDs = new[] { 9002, 9003 };
            trigger.eventParams = new[] { "", "lever" };
            List<object> got = new List<object>();
            EventManager.addAction(9002, p => got.Add(p));
            EventManager.addAction(9003, p => got.Add(p));
            System.Action<object> removed = p => got.Add("removed");
            EventManager.addAction(9002, removed);
            // The action that was added and then removed must not fire.
            EventManager.removeAction(9002, removed);
            Player.Frame();

            Player.Click(trigger.gameObject);
            // Each action receives the clicked object whatever its eventParams entry says, so one
            // click yields the object twice.
            Assert.Equal(new object[] { trigger.gameObject, trigger.gameObject }, got);

            // With InMask set, the click is ignored. After init the filter accepts only
            // LeverEvent, so neither click on this SwitchEvent adds to got, whether plain or with
            // argument 1.
            FilterService.instance.InMask = true;
            Player.Click(trigger.gameObject);
            FilterService.instance.init();
            FilterService.instance.addResponseType<LeverEvent>();
            Player.Click(trigger.gameObject);
            Player.Click(trigger.gameObject, 1);
            FilterService.instance.init();
            Assert.Equal(2, got.Count);
        }

        [Fact]
        public void J32_a_command_click_sends_its_command_and_not_its_events_and_once_only_clicks_once()
        {
            Stage.load(() => { });
            CommandSwitch trigger = Stage.make("portal").AddComponent<CommandSwitch>();
            trigger.eventIDs = new[] { 9004 };
            trigger.eventParams = new[] { "" };
            trigger.eventOnce = true;
            List<object> got = new List<object>();
            EventManager.addAction(9004, p => got.Add(p));
            Player.Frame();
            ProbeCommand.last = null;

            // A command-mode click passes the clicked object as the command's first parameter and
            // does not dispatch eventIDs, so the 9004 action stays silent.
            Player.Click(trigger.gameObject);
            Assert.Same(trigger.gameObject, ProbeCommand.last[0]);
            Assert.Empty(got);

            ProbeCommand.last = null;
            // With eventOnce set, only the first click acts.
            Player.Click(trigger.gameObject);
            Assert.Null(ProbeCommand.last);
        }

        /// <summary>
        /// Set up as GateEvent sets up a portal gate.
        /// </summary>
        public class CommandSwitch : BaseEvent
        {
            protected override void init()
            {
                // Chooses command mode with ProbeCommand as the command type.
                command = typeof(ProbeCommand);
                notifyType = E_NotifyType.Command;
            }
        }

        public class SwitchEvent : BaseEvent { }

        public class LeverEvent : BaseEvent { }
    }
}
