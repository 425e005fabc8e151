/*
 * Turns game events into saved achievements through AchieveManager: many events are saved
 * directly, some first test scene or liquid state, and two remove an earlier achievement instead.
 * The colour checks parse comma-separated integers from an event parameter, average the colour of
 * liquid particles inside a named fixture, and compare on a 0–255 scale. A check that has to wait
 * for the liquid to settle is queued in _checkList by handleEvent and then polled in FixedUpdate
 * until it passes. Arcade-game and diary events collect distinct ids in lists held by
 * AchieveManager and save a collection achievement once enough ids are present.
 */
using Steamworks;
using FrameWork;
using Game;
using System.Collections.Generic;
using UnityEngine;

public class AchieveView : BaseEntity
{
    public enum AchieveCheckType
    {
        BEFOR_PORTAL = 1,
        PROLOGUE_END = 2,
    }

    /// <summary>
    /// Colour tested against the particles in _dinoEggHeartBox when FixedUpdate polls a
    /// FIND_ALCHEMY entry.
    /// </summary>
    public Color eggColor;

    /// <summary>
    /// Five integers parsed from the CHECK_FC_GAME_EXIST parameter: red, green and blue on a 0–255
    /// scale, then a minimum particle count and a colour threshold, copied into goldFcGameColor,
    /// particleNum and goldFcGameLostRate.
    /// </summary>
    private int[] fcGameColor;

    /// <summary>
    /// Event ids whose checks FixedUpdate repeats on every physics step; an id is removed as soon
    /// as its achievement is saved.
    /// </summary>
    private List<int> _checkList;
    private LPFixtureBox _dinoEggHeartBox;
    private LPFixture _goldFcGame;
    private Color goldFcGameColor;
    private int goldFcGameLostRate;
    private int particleNum;

    void Awake()
    {
        // Created in Awake so the list exists before handleEvent can add to it or FixedUpdate can
        // read it.
        _checkList = new List<int>();
    }

    /// <summary>
    /// A new list is built on each read, so changing the returned list does not change the
    /// subscription.
    /// </summary>
    public override List<int> EventList
    {
        get
        {
            List<int> list1 = new List<int>();
            list1.Add((int)GameEvent.DOUBT_ACHEIVE);
            list1.Add((int)GameEvent.GESTURE_ACHEIVE);
            list1.Add((int)GameEvent.SHOCKBALL_ACHEIVE);
            list1.Add((int)GameEvent.BUTTETFLY_ACHEIVE);
            list1.Add((int)GameEvent.DINOSAUR_ACHEIVE);
            list1.Add((int)GameEvent.ACORN_ACHEIVE);
            list1.Add((int)GameEvent.TEARRING_ACHEIVE);
            list1.Add((int)GameEvent.LISTEN_ACHEIVE);
            list1.Add((int)GameEvent.EYES_ACHEIVE);
            list1.Add((int)GameEvent.DOUBTEND_ACHEIVE);
            list1.Add((int)GameEvent.PREVIEWEND_ACHEIVE);
            list1.Add((int)GameEvent.DINO_EGG_ENTER_PORTAL);
            list1.Add((int)GameEvent.CHECK_PART_EXIST);
            list1.Add((int)GameEvent.COLLECT_BALLOON);
            list1.Add((int)GameEvent.EXPLORE_END_ACHEIVE);
            list1.Add((int)GameEvent.FIND_SECRET_ROOM_ACHEIVE);
            list1.Add((int)GameEvent.FIND_SECRET_ROOM_END);
            list1.Add((int)GameEvent.COLLECT_ALL_ACORN);
            list1.Add((int)GameEvent.FIND_SCIENCE_EGG);
            list1.Add((int)GameEvent.FIND_SCIENCE_ROOM_ACHEIVE);
            list1.Add((int)GameEvent.FIND_ALCHEMY);
            list1.Add((int)GameEvent.COLLECTION_CHAPTER1_DIARY);
            list1.Add((int)GameEvent.COLLECTION_CHAPTER2_DIARY);
            list1.Add((int)GameEvent.COLLECTION_CHAPTER3_DIARY);
            list1.Add((int)GameEvent.COLLECTION_DIARY_ACHEIVE);
            list1.Add((int)GameEvent.CHECK_FC_GAME_EXIST);
            list1.Add((int)GameEvent.FINISH_GAME);
            list1.Add((int)GameEvent.FINISH_GAME_MARIOBROS);
            list1.Add((int)GameEvent.FINISH_GAME_HUASHITONGFENG);
            list1.Add((int)GameEvent.FINISH_GAME_RABBIT);

            return list1;
        }
    }
    public override void handleEvent(int eventID, params object[] paramList)
    {
        // Reaching the gesture step withdraws the DOUBT achievement instead of saving anything.
        if (eventID == (int)GameEvent.GESTURE_ACHEIVE)
        {
            AchieveManager.Instance.removeAchieve((int)GameEvent.DOUBT_ACHEIVE);
            return;
        }
        if (eventID == (int)GameEvent.FIND_SCIENCE_ROOM_ACHEIVE)
        {
            // Finding the science room withdraws the secret-room achievement in the same way.
            AchieveManager.Instance.removeAchieve((int)GameEvent.FIND_SECRET_ROOM_ACHEIVE);
            return;
        }
        if (eventID == (int)GameEvent.SHOCKBALL_ACHEIVE)
        {
            // The check passes only when particles are inside the child trigger box and the
            // AchieveColor box's average colour is within range on every channel. paramList[1]
            // must hold four comma-separated integers (r,g,b,range); int.Parse throws on anything
            // else.
            LPFixtureBox _triggerBox = GameObject.Find("Chapter_0/clock/AchieveColor").GetComponent<LPFixtureBox>();
            LPFixtureBox _parBox = _triggerBox.gameObject.F<LPFixtureBox>("trigger");
            if (LiquidManager.instance.existParticleEx(_parBox))
            {
                string valueStr = (string)paramList[1];
                string[] values = valueStr.Split(',');
                int[] tColor = new int[4] { int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]) };
                if (checkColor(tColor, _triggerBox))
                {
                    AchieveManager.Instance.saveAchieve((int)GameEvent.SHOCKBALL_ACHEIVE);
                }
            }
            return;
        }
        if (eventID == (int)GameEvent.BUTTETFLY_ACHEIVE)
        {
            AchieveManager.Instance.saveAchieve((int)GameEvent.BUTTETFLY_ACHEIVE);
            return;
        }
        if (eventID == (int)GameEvent.CHECK_PART_EXIST)
        {
            // Saves only when the heart's position lies strictly inside the rescue zone, measured
            // as half the collider size on each side of the collider's transform position.
            // Example: size 4×2 with offset (1.5, 0.9) passes; offset (2, 0) fails because 2 is
            // not less than 2.
            GameObject _heart = GameObject.Find("Chapter_0/portal2/Box1/Trigger/cube_heart");
            BoxCollider2D _bCollider = GameObject.Find("Zone/rescueZoon").GetComponent<BoxCollider2D>();
            Vector3 zoneCenter = _bCollider.transform.position;
            Vector3 heartOffset = _heart.transform.position - zoneCenter;
            if (Mathf.Abs(heartOffset.x) < _bCollider.size.x / 2)
            {
                if (Mathf.Abs(heartOffset.y) < _bCollider.size.y / 2)
                {
                    // This flag is set only together with the achievement, so it stays unchanged
                    // while the heart is outside the zone.
                    DWSceneManager.Instance.changeColorItem = true;
                    AchieveManager.Instance.saveAchieve((int)GameEvent.CHECK_PART_EXIST);
                }
            }
            return;
        }
        if (eventID == (int)GameEvent.DOUBT_ACHEIVE)
        {
            AchieveManager.Instance.saveAchieve((int)GameEvent.DOUBT_ACHEIVE);
            return;
        }
        // These ids need no scene check and save under their own id.
        if (eventID == (int)GameEvent.ACORN_ACHEIVE ||
            eventID == (int)GameEvent.TEARRING_ACHEIVE ||
            eventID == (int)GameEvent.DOUBTEND_ACHEIVE ||
            eventID == (int)GameEvent.LISTEN_ACHEIVE ||
            eventID == (int)GameEvent.EYES_ACHEIVE ||
            eventID == (int)GameEvent.FIND_SECRET_ROOM_ACHEIVE ||
            eventID == (int)GameEvent.EXPLORE_END_ACHEIVE)
        {
            AchieveManager.Instance.saveAchieve(eventID);
            return;
        }

        if (eventID == (int)GameEvent.FIND_SCIENCE_EGG)
        {
            AchieveManager.Instance.saveAchieve(eventID);
            return;
        }
        if (eventID == (int)GameEvent.FIND_ALCHEMY)
        {
            AchieveManager.Instance.saveAchieve(eventID);
            return;
        }
        if (eventID == (int)GameEvent.CHECK_FC_GAME_EXIST)
        {
            // Only the first CHECK_FC_GAME_EXIST sets up the check. Later ones return early, so
            // _checkList never gets this id twice and the threshold values are not overwritten.
            if (_goldFcGame != null) return;
            _goldFcGame = GameObject.Find("Chapter_1/fc/AchieveColor").GetComponent<LPFixture>();
            string valueStr = (string)paramList[1];
            string[] values = valueStr.Split(',');
            fcGameColor = new int[5] { int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]), int.Parse(values[4]) };
            // The Color is built from the raw 0–255 integers, not from 0–1 values, so it matches
            // the averageColor * 255 it is compared with in FixedUpdate.
            goldFcGameColor = new Color(fcGameColor[0], fcGameColor[1], fcGameColor[2]);
            particleNum = fcGameColor[3];
            goldFcGameLostRate = fcGameColor[4];
            _checkList.Add((int)GameEvent.CHECK_FC_GAME_EXIST);
            return;
        }
        if (eventID == (int)GameEvent.DINOSAUR_ACHEIVE)
        {
            LPFixtureBox _triggerBox = GameObject.Find("Chapter_1/toycar/AchieveColor").GetComponent<LPFixtureBox>();
            // Unlike the other colour events, this one reads its r,g,b,threshold string from
            // paramList[0], and it compares at once rather than being queued.
            string valueStr = (string)paramList[0];
            string[] values = valueStr.Split(',');
            int[] tColor = new int[4] { int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]) };
            Color targetColor = new Color(tColor[0], tColor[1], tColor[2]);
            List<LPParticle> list = LiquidManager.instance.getAllParticleInShape(_triggerBox, 0);
            // With no particles in the box, it returns without saving, so a later DINOSAUR_ACHEIVE
            // event can try again.
            if (list == null || list.Count == 0) return;
            Color averageColor = LiquidManager.instance.getAverageColor(list) * 255;
            // The achievement is saved when getCompColor2's result for target and average is below
            // the fourth parsed value.
            if (LiquidManager.instance.getCompColor2(targetColor, averageColor) < tColor[3])
            {
                AchieveManager.Instance.saveAchieve((int)GameEvent.DINOSAUR_ACHEIVE);
            }
            return;
        }

        if (eventID == (int)GameEvent.FINISH_GAME || eventID == (int)GameEvent.FINISH_GAME_MARIOBROS || eventID == (int)GameEvent.FINISH_GAME_HUASHITONGFENG || eventID == (int)GameEvent.FINISH_GAME_RABBIT)
        {
            // The whole branch, including the list update, runs only while Steam is initialized,
            // so finishing a game without Steam adds nothing to fcGameList here.
            if (SteamManager.Initialized)
            {
                // Duplicates are skipped, so finishing the same game twice counts once toward the
                // four-game total.
                if (!AchieveManager.Instance.fcGameList.Contains(eventID))
                {
                    AchieveManager.Instance.fcGameList.Add(eventID);
                }
                if (eventID == (int)GameEvent.FINISH_GAME)
                {
                    SteamUserStats.SetStat("ACHIEVE_TETRIS_FC_GAME", 1);
                }
                else if (eventID == (int)GameEvent.FINISH_GAME_MARIOBROS)
                {
                    SteamUserStats.SetStat("ACHIEVE_MARIOBROS_FC_GAME", 1);
                }
                else if (eventID == (int)GameEvent.FINISH_GAME_HUASHITONGFENG)
                {
                    SteamUserStats.SetStat("ACHIEVE_BALLOONFIGHT_FC_GAME", 1);
                }
                else if (eventID == (int)GameEvent.FINISH_GAME_RABBIT)
                {
                    SteamUserStats.SetStat("ACHIEVE_TWINBEE_FC_GAME", 1);
                }

                // Once fcGameList holds four or more ids, for example after all four finish events
                // shown here, COLLECTION_DIARY is saved. It is saved again on every later finish
                // event.
                if (AchieveManager.Instance.fcGameList.Count >= 4)
                {
                    AchieveManager.Instance.saveAchieve((int)GameEvent.COLLECTION_DIARY);
                }
            }
            return;
        }
        if (eventID == (int)GameEvent.COLLECTION_CHAPTER1_DIARY || eventID == (int)GameEvent.COLLECTION_CHAPTER2_DIARY || eventID == (int)GameEvent.COLLECTION_CHAPTER3_DIARY)
        {
            // Each chapter counts once. After chapters 1, 2 and 3 the count reaches 3 and
            // COLLECTION_DIARY_ACHEIVE is saved.
            if (!AchieveManager.Instance.collectionDiaryList.Contains(eventID))
            {
                AchieveManager.Instance.collectionDiaryList.Add(eventID);
            }
            if (AchieveManager.Instance.collectionDiaryList.Count>= 3)
            {
                AchieveManager.Instance.saveAchieve((int)GameEvent.COLLECTION_DIARY_ACHEIVE);
            }
        }
    }

    /// <summary>
    /// tColor[3] is a per-channel tolerance, and the average colour is scaled to 0–255 before the
    /// comparison. Example: target 200,100,50 with range 20 against an average of (0.8, 0.4, 0.2)
    /// gives 204,102,51 and distances 4,2,1, so it passes; a distance of exactly 20 fails.
    /// </summary>
    private bool checkColor(int[] tColor, LPFixtureBox colorBox)
    {
        int tRange = tColor[3];
        Color lastColor = LiquidManager.instance.getAverageColor(colorBox, 0) * 255;
        float disR = Mathf.Abs(tColor[0] - lastColor.r);
        float disG = Mathf.Abs(tColor[1] - lastColor.g);
        float disB = Mathf.Abs(tColor[2] - lastColor.b);
        if (disR < tRange && disG < tRange && disB < tRange)
        {
            return true;
        }
        return false;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Runs after base.OnEnable, each time the component is enabled.
        AchieveManager.Instance.onSteamState();
    }

    void FixedUpdate()
    {
        // After a Remove, the loop breaks at once, because changing a List during foreach makes
        // the next step of the enumerator throw. Any other pending ids are checked on the next
        // physics step.
        foreach (int cId in _checkList)
        {
            if (cId == (int)GameEvent.FIND_ALCHEMY)
            {
                if (_dinoEggHeartBox != null && LiquidManager.instance.existParticleColor(_dinoEggHeartBox, 0, eggColor))
                {
                    AchieveManager.Instance.saveAchieve((int)GameEvent.FIND_ALCHEMY);
                    _checkList.Remove(cId);
                    break;
                }
            }
            else if (cId == (int)GameEvent.CHECK_FC_GAME_EXIST)
            {
                Vector3 gravity = LiquidManager.instance.LpMan.getWorldGravity();
                // The gold check is only tested while world gravity is exactly zero.
                if (gravity == Vector3.zero)
                {
                    List<LPParticle> list = LiquidManager.instance.getAllParticleInShape(_goldFcGame, 0);
                    // This return leaves FixedUpdate entirely, so any ids after this one in
                    // _checkList are skipped for this step.
                    if (list == null || list.Count == 0) return;
                    // It needs strictly more than particleNum particles before the colour is
                    // compared. For example, with particleNum 30, 31 particles are required.
                    if (list.Count > particleNum)
                    {
                        Color averageColor = LiquidManager.instance.getAverageColor(list) * 255;
                        if (LiquidManager.instance.getCompColor2(goldFcGameColor, averageColor) < goldFcGameLostRate)
                        {
                            AchieveManager.Instance.saveAchieve((int)GameEvent.CHECK_FC_GAME_EXIST);
                            _checkList.Remove(cId);
                            break;
                        }
                    }
                }
            }
        }
    }
}
