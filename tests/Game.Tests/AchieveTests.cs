/*
 * Tests the achievement scripts by building small scenes with Stage.load, then driving them with
 * dispatched events, frames, hovers and poured liquid particles, and checking the saved
 * achievement list, Steam stats and the visibility and text of pop-ups and tips. The helpers at
 * the end build the named object trees the scripts look up: path makes nested objects by name,
 * effect builds the pop-up, and tip builds a tip with its icon and detail parts. The assertions
 * sit between frames because the scripts change state both on events and over time: at 0.02 s a
 * frame, 50 frames are one second.
 */
using System.Collections.Generic;
using FrameWork;
using Steamworks;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AchieveTests
    {
        /// <summary>
        /// Its first three components as bytes are 255, 0 and 142, the same numbers that start the
        /// trigger string the first test dispatches.
        /// </summary>
        static readonly Color Pink = new Color(1f, 0f, 142 / 255f);

        /// <summary>
        /// Only pink water earns 20007: blue water with the same trigger string does not, and
        /// repeated triggers still store a single entry. Earning it also recolours the name, lights
        /// the tip's icon, sets the Steam achievement and queues pop-ups shown one after another.
        /// </summary>
        [Fact]
        public void J26_toy_car_event_saves_the_achievement_once_with_pop_up_text_colour_and_steam()
        {
            LPParticleSystem water = null;
            TextMesh name = null;
            AchieveTipShower toyCarTip = null;
            Text popUp = null;
            Stage.load(() =>
            {
                water = world();
                path("Chapter_1/toycar/AchieveColor").AddComponent<LPFixtureBox>();
                Stage.make("Steam", typeof(SteamStatsAndAchievements));
                popUp = effect();
                Stage.make("AchieveView", typeof(AchieveView));
                name = Stage.make("Name", typeof(TextMesh), typeof(AchieveTextColor)).GetComponent<TextMesh>();
                name.GetComponent<AchieveTextColor>().AchieveType = Achievement.ACHIEVE_Pink_TOYCAR;
                toyCarTip = tip(Achievement.ACHIEVE_Pink_TOYCAR, 217);
                tip(Achievement.ACHIEVE_LOVE_EXERCISE, 901);
            });
            Player.Frame(2);
            string toyCarColor = "255,0,142,100";

            // Five blue particles at the origin, the first test case, which is expected to fail.
            pour(water, Vector2.zero, Color.blue, 5);
            EventManager.dispatchEvent((int)GameState.GAME_TRIGGER_STATE, toyCarColor);
            Assert.False(AchieveManager.Instance.checkAchieve(20007));

            // Clears the blue particles so that only the pink ones are there for the next check.
            water.Particles.Clear();
            pour(water, Vector2.zero, Pink, 5);
            // Two identical triggers in a row; the Single assertion below expects the id to be
            // stored only once.
            EventManager.dispatchEvent((int)GameState.GAME_TRIGGER_STATE, toyCarColor);
            EventManager.dispatchEvent((int)GameState.GAME_TRIGGER_STATE, toyCarColor);
            EventManager.dispatchEvent((int)GameEvent.BUTTETFLY_ACHEIVE);
            Player.Frame(1);

            Assert.Single(AchieveManager.Instance.achieveList.FindAll(id => id == 20007));
            // The AchieveTextColor name is expected to turn to (255, 200, 0) once its achievement
            // is earned.
            Assert.Equal(new Color(1, 200 / 255f, 0), name.color);
            Assert.True(toyCarTip.achieveIcon.F("bg").activeSelf);
            // The Steam achievement is looked up by a string equal to the enum member's name.
            Assert.True(SteamUserStats.GetAchievement("ACHIEVE_Pink_TOYCAR", out bool achieved) && achieved);
            Assert.True(popUp.gameObject.activeInHierarchy);
            Assert.Equal(Singleton<LanguageManager>.Instance.getLocalization(217), popUp.text);
            // After the one frame above plus these 270, about 5.42 s, the first pop-up still shows
            // title 217; 10 frames later, about 5.62 s, the queued one shows 901, and 280 frames
            // after that the pop-up is hidden.
            Player.Frame(270);
            Assert.Equal(Singleton<LanguageManager>.Instance.getLocalization(217), popUp.text);
            Player.Frame(10);
            Assert.Equal(Singleton<LanguageManager>.Instance.getLocalization(901), popUp.text);
            Player.Frame(280);
            Assert.False(popUp.gameObject.activeInHierarchy);

            // The next scene lights the icon of an achievement already earned, without a pop-up.
            Stage.load(() =>
            {
                effect();
                toyCarTip = tip(Achievement.ACHIEVE_Pink_TOYCAR, 217);
            });
            Player.Frame(3);
            Assert.True(toyCarTip.achieveIcon.F("bg").activeSelf);
            // The icon lights up in the new scene, but the pop-up object stays inactive because
            // the achievement was already earned.
            Assert.False(AchieveEffectManager.getInstance().transform.Find("Achivement").gameObject.activeSelf);

            // The end callback fires once, with nothing queued at once, and not again after a later pop-up.
            List<int> ended = new List<int>();
            // The callback is expected to run exactly once with the given 5, even though another
            // pop-up is shown and played out afterwards.
            AchieveEffectManager.getInstance().CheckAchievementEnd(id => ended.Add(id), 5);
            AchieveEffectManager.getInstance().showAchievement(901);
            Player.Frame(300);
            Assert.Equal(new List<int> { 5 }, ended);
        }

        /// <summary>
        /// Each special case needs its own condition: a position inside a zone, a colour close
        /// enough, every diary, every game, or no gravity. Repeated events count only once.
        /// </summary>
        [Fact]
        public void J26_special_cases_read_the_scene_count_each_diary_and_game_once_and_revoke()
        {
            LPParticleSystem water = null;
            GameObject heart = null;
            LPManager lp = null;
            Stage.load(() =>
            {
                water = world();
                lp = Object.FindObjectOfType<LPManager>();
                effect();
                heart = path("Chapter_0/portal2/Box1/Trigger/cube_heart");
                // The 2 by 2 box at the origin covers x and y from -1 to 1.
                path("Zone/rescueZoon").AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                GameObject clock = path("Chapter_0/clock/AchieveColor");
                clock.AddComponent<LPFixtureBox>();
                clock.transform.position = new Vector3(10, 0, 0);
                path("Chapter_0/clock/AchieveColor/trigger").AddComponent<LPFixtureBox>();
                path("Chapter_1/fc/AchieveColor").AddComponent<LPFixtureBox>().transform.position = new Vector3(20, 0, 0);
                Stage.make("AchieveView", typeof(AchieveView));
            });
            Player.Frame(2);
            AchieveManager achieve = AchieveManager.Instance;

            // At x = 1.5 the heart lies outside the rescue zone's box, so 20005 is not earned; at
            // (0.5, -0.5) below it lies inside.
            heart.transform.position = new Vector3(1.5f, 0, 0);
            EventManager.dispatchEvent((int)GameEvent.CHECK_PART_EXIST);
            Assert.False(achieve.checkAchieve(20005));
            heart.transform.position = new Vector3(0.5f, -0.5f, 0);
            EventManager.dispatchEvent((int)GameEvent.CHECK_PART_EXIST);
            Assert.True(achieve.checkAchieve(20005) && Singleton<DWSceneManager>.Instance.changeColorItem);

            // Four particles coloured (200, 100, 0) at the clock's x = 10. The first string's
            // colour is 50 off in green, while the second is within 10 on each channel, and only
            // the second earns 20006.
            pour(water, new Vector2(10, 0), new Color(200 / 255f, 100 / 255f, 0), 4);
            EventManager.dispatchEvent((int)GameEvent.SHOCKBALL_ACHEIVE, null, "200,150,0,20");
            Assert.False(achieve.checkAchieve(20006));
            EventManager.dispatchEvent((int)GameEvent.SHOCKBALL_ACHEIVE, null, "190,110,10,20");
            Assert.True(achieve.checkAchieve(20006));

            // These four events are expected to earn none of 20002, 20016 or 20001.
            EventManager.dispatchEvent((int)GameEvent.GESTURE_ACHEIVE);
            EventManager.dispatchEvent((int)GameEvent.DOUBT_ACHEIVE);
            EventManager.dispatchEvent((int)GameEvent.FIND_SCIENCE_ROOM_ACHEIVE);
            EventManager.dispatchEvent((int)GameEvent.FIND_SECRET_ROOM_ACHEIVE);
            Assert.False(achieve.checkAchieve(20002) || achieve.checkAchieve(20016) || achieve.checkAchieve(20001));

            // Chapter 1 twice and chapter 2 are not enough for 20026; only the third chapter
            // completes it, so a repeated diary counts once.
            EventManager.dispatchEvent((int)GameEvent.COLLECTION_CHAPTER1_DIARY);
            EventManager.dispatchEvent((int)GameEvent.COLLECTION_CHAPTER1_DIARY);
            EventManager.dispatchEvent((int)GameEvent.COLLECTION_CHAPTER2_DIARY);
            Assert.False(achieve.checkAchieve(20026));
            EventManager.dispatchEvent((int)GameEvent.COLLECTION_CHAPTER3_DIARY);
            Assert.True(achieve.checkAchieve(20026));

            // Finishing the main game twice and two of the mini games leave 20033 unearned; the
            // rabbit game completes it. The Steam stat checked after it is expected to be 1.
            EventManager.dispatchEvent((int)GameEvent.FINISH_GAME);
            EventManager.dispatchEvent((int)GameEvent.FINISH_GAME);
            EventManager.dispatchEvent((int)GameEvent.FINISH_GAME_MARIOBROS);
            EventManager.dispatchEvent((int)GameEvent.FINISH_GAME_HUASHITONGFENG);
            Assert.False(achieve.checkAchieve(20033));
            EventManager.dispatchEvent((int)GameEvent.FINISH_GAME_RABBIT);
            Assert.True(achieve.checkAchieve(20033));
            Assert.True(SteamUserStats.GetStat("ACHIEVE_TWINBEE_FC_GAME", out int won));
            Assert.Equal(1, won);

            // The gold liquid in the console counts only while the world has no gravity.
            pour(water, new Vector2(20, 0), new Color(1f, 215 / 255f, 0), 6);
            // Six gold particles sit at the console's x = 20, but after three frames 20028 is
            // still unearned. It comes one frame after the world's gravity is set to zero.
            EventManager.dispatchEvent((int)GameEvent.CHECK_FC_GAME_EXIST, null, "255,215,0,5,30");
            Player.Frame(3);
            Assert.False(achieve.checkAchieve(20028));
            lp.SetWorldGravity(Vector2.zero);
            Player.Frame(1);
            Assert.True(achieve.checkAchieve(20028));
        }

        /// <summary>
        /// A Tip-type shower ignores hover until its TriggerEvent allows tips, then shows its
        /// detail once by itself and hides it again. After that, a hover shows the detail after a
        /// delay and hides it one frame after the exit. The tooltip fades its detail in on hover
        /// and hides it at once on exit.
        /// </summary>
        [Fact]
        public void J26_tip_shows_once_when_its_trigger_allows_then_on_hover_and_tooltip_fades_in()
        {
            AchieveTipShower shower = null;
            TriggerEvent trigger = null;
            AchieveTooltip tooltip = null;
            Stage.load(() =>
            {
                shower = tip(Achievement.ACHIEVE_LONG_SHAPE, 600);
                shower.type = AchieveTipType.Tip;
                trigger = Stage.make("Trigger", typeof(TriggerEvent)).GetComponent<TriggerEvent>();
                shower.triggerEvent = trigger;
                GameObject detail = Stage.make("detail", typeof(TextMesh));
                tooltip = Stage.make("Tooltip", typeof(AchieveTooltip)).GetComponent<AchieveTooltip>();
                tooltip.detailObj = detail;
            });
            Player.Frame(2);

            // Hovering for 30 frames does nothing yet, because isCanShowTips is still false.
            Player.Hover(shower.gameObject, true);
            Player.Frame(30);
            Assert.False(shower.detailPart.activeSelf);
            Player.Hover(shower.gameObject, false);

            trigger.isCanShowTips = true;
            Player.Frame(35);
            Assert.True(shower.detailPart.activeSelf);
            // 35 frames after tips are allowed, the detail is up with its background x scale at
            // 0.0025 and the text fully opaque.
            Assert.Equal(0.0025f, shower.bgRect.localScale.x, 5);
            Assert.Equal(1f, shower.achieveTipText.color.a, 3);
            Player.Frame(500);
            Assert.False(shower.detailPart.activeSelf);
            Assert.True(shower.defaultIcon.activeSelf);

            // After 10 frames (0.2 s) of hover the detail is still hidden; after 20 (0.4 s) it
            // shows.
            Player.Hover(shower.gameObject, true);
            Player.Frame(10);
            Assert.False(shower.detailPart.activeSelf);
            Player.Frame(10);
            Assert.True(shower.detailPart.activeSelf);
            Player.Hover(shower.gameObject, false);
            Player.Frame(1);
            Assert.False(shower.detailPart.activeSelf);

            // The tooltip detail is hidden at 20 frames and shown by 45, with alpha about 0.5. On
            // exit it is hidden without any further frame.
            Player.Hover(tooltip.gameObject, true);
            Player.Frame(20);
            Assert.False(tooltip.detailObj.activeSelf);
            Player.Frame(25);
            Assert.True(tooltip.detailObj.activeSelf);
            Assert.Equal(0.5f, tooltip.detailObj.GetComponent<TextMesh>().color.a, 1);
            Player.Hover(tooltip.gameObject, false);
            Assert.False(tooltip.detailObj.activeSelf);
        }

        static LPParticleSystem world()
        {
            // Gives the first particle system of a new LPManager, which the tests pour liquid
            // into.
            return Stage.make("LPManager", typeof(LPManager)).GetComponent<LPManager>().getParticle(0);
        }

        static void pour(LPParticleSystem system, Vector2 at, Color color, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Particles sit 0.05 apart along x from the start point; five particles from the
                // origin span x = 0 to 0.2.
                system.CreateParticle(new LPParticle { Position = at + new Vector2(i * 0.05f, 0), _Color = color });
            }
        }

        /// <summary>
        /// The object at a "root/child/..." path, made with its parents as needed.
        /// </summary>
        static GameObject path(string names)
        {
            Transform parent = null;
            foreach (string name in names.Split('/'))
            {
                // The first name is looked up with GameObject.Find and each later one among the
                // previous object's children. Existing segments are reused, so the clock's
                // AchieveColor and its trigger share one chain.
                Transform found = parent == null ? GameObject.Find(name)?.transform : parent.Find(name);
                if (found == null)
                {
                    found = new GameObject(name).transform;
                    // With a null parent the new object stays at the root.
                    found.SetParent(parent, false);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        static Text effect()
        {
            // Builds the tree AchieveEffect/Achivement/achiveName that the tests read: the Text is
            // returned, and the test above finds the Achivement child by name.
            GameObject root = new GameObject("AchieveEffect");
            Text text = ui(ui(root, "Achivement"), "achiveName").AddComponent<Text>();
            // Added after the children exist, so they are already there when AddComponent wakes
            // the manager.
            root.AddComponent<AchieveEffectManager>();
            return text;
        }

        static AchieveTipShower tip(Achievement achieve, int titleId)
        {
            GameObject go = new GameObject("Tip" + achieve);
            AchieveTipShower shower = go.AddComponent<AchieveTipShower>();
            go.AddComponent<BoxCollider2D>();
            shower.AchieveType = achieve;
            shower.type = AchieveTipType.Achieve;
            // Title and body text use the same localization id, and the first test compares the
            // pop-up text with that id's localization.
            shower.titileId = titleId;
            shower.textId = titleId;
            shower.defaultIcon = ui(go, "default");
            shower.achieveIcon = ui(go, "icon");
            // The icon's bg starts inactive, so the tests can see it turn on for an earned
            // achievement.
            ui(shower.achieveIcon, "bg").SetActive(false);
            shower.detailPart = ui(go, "detail");
            // The cast works because ui gives every object a RectTransform.
            shower.bgRect = (RectTransform)ui(shower.detailPart, "bg").transform;
            shower.achieveTipText = ui(shower.detailPart, "text").AddComponent<Text>();
            shower.achieveTipTitleText = ui(shower.detailPart, "title").AddComponent<Text>();
            return shower;
        }

        static GameObject ui(GameObject parent, string name)
        {
            // Made with a RectTransform and parented without keeping world position, so its local
            // values start at their defaults under the parent.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
