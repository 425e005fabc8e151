/*
 * Checks Timer and Ticker by stepping frames in an empty test scene. The counts rely on each
 * Player.Frame advancing 0.02 s, the rate the update-callback test pins down, so 5 frames make 0.1
 * s and 50 make one second. The Ticker tests drive it only through EventManager dispatches and
 * read the time from its Text.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TimerTests
    {
        [Fact]
        public void J33_timer_fires_after_its_delay_loops_and_can_be_cancelled()
        {
            Stage.load(() => { });
            int once = 0, looped = 0, cancelled = 0;
            // Each 0.1 s timer needs five frames, so after three frames none has fired yet and the
            // third can still be cancelled.
            Timer.create(() => once++, 0.1f, false);
            Timer.create(() => looped++, 0.1f, false, 3);
            int id = Timer.create(() => cancelled++, 0.1f, false);
            Player.Frame(3);
            Assert.Equal(0, once);
            Timer.cancelTimer(id);
            // Thirty frames are 0.6 s, enough for the looped timer's three 0.1 s runs.
            Player.Frame(30);
            Assert.Equal(1, once);
            Assert.Equal(3, looped);
            Assert.Equal(0, cancelled);
        }

        [Fact]
        public void J33_timer_update_callback_receives_the_frame_time()
        {
            Stage.load(() => { });
            float passed = 0f;
            Timer.create(() => { }, 1f, false, 1, delta => passed += delta);
            Player.Frame(5);
            // Five frames of 0.02 s sum to 0.1 s, compared to three decimal places.
            Assert.Equal(0.1f, passed, 3);
        }

        [Fact]
        public void J33_real_time_timer_runs_while_the_game_is_paused()
        {
            Stage.load(() => { });
            int real = 0, scaled = 0;
            Time.timeScale = 0f;
            // With timeScale at 0, only this three-argument form, expected to count unscaled time,
            // fires within the ten frames.
            Timer.create(() => real++, 0.1f);
            Timer.create(() => scaled++, 0.1f, false);
            Player.Frame(10);
            Time.timeScale = 1f;
            Assert.Equal(1, real);
            Assert.Equal(0, scaled);
        }

        [Fact]
        public void J33_ticker_counts_down_on_its_start_event_and_dispatches_the_end_event()
        {
            Ticker ticker = null;
            Stage.load(() =>
            {
                GameObject go = Stage.make("ticker", typeof(Text));
                ticker = go.AddComponent<Ticker>();
                ticker.seconds = 2;
            });
            List<object> ended = new List<object>();
            EventManager.addAction(4, p => ended.Add(p));
            Text text = ticker.GetComponent<Text>();
            Player.Frame();
            Assert.Equal("0 : 02", text.text);

            EventManager.dispatchEvent(3);
            // 52 frames is just past one second, so one second has been counted; 50 more reach
            // zero and the end listener gets exactly one call.
            Player.Frame(52);
            Assert.Equal("0 : 01", text.text);
            Player.Frame(50);
            Assert.Equal("0 : 00", text.text);
            Assert.Single(ended);

            EventManager.dispatchEvent(5);
        }

        [Fact]
        public void J33_ticker_started_twice_counts_once_a_second_and_ignores_the_mute_event()
        {
            Ticker ticker = null;
            Stage.load(() =>
            {
                ticker = Stage.make("ticker", typeof(Text)).AddComponent<Ticker>();
                ticker.seconds = 3;
            });
            Text text = ticker.GetComponent<Text>();
            Player.Frame();

            EventManager.dispatchEvent(EventID.MUTE_SOUND);
            Player.Frame(52);
            Assert.Equal("0 : 03", text.text);

            EventManager.dispatchEvent(EventID.COUNT_DOWN_BEGIN);
            EventManager.dispatchEvent(EventID.COUNT_DOWN_BEGIN);
            // Two start events still count one second per second: after 52 frames the display
            // drops only from 3 to 2.
            Player.Frame(52);
            Assert.Equal("0 : 02", text.text);
            EventManager.dispatchEvent(EventID.EV_STOP_TIMER);
        }
    }
}
