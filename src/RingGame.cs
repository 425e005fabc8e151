/*
 * Runs a ring-toss puzzle that opens a gate once every ring sits on the pillar. Awake wraps each
 * ring object in a Ring and stores the pillar's two chain outlines as world-space points. Nothing
 * is checked until the openSlug event calls activeRing. After that, each frame tests every ring's
 * segment against the pillar, opens the gate and plays the win sound once all rings match, and
 * lets the A and D keys open the left and right button gates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;
using Game;
public class RingGame : MonoBehaviour
{
    public List<GameObject> rings;
    public bool isActive;
    public GameObject pillar;
    public bool isFinish;
    public GateEvent gate;
    private List<Ring> ringList;
    /// <summary>
    /// World points of the pillar's first chain fixture, taken once in Awake, so later pillar
    /// movement is not seen; null without a pillar.
    /// </summary>
    private Vector3[] pillarA;
    private Vector3[] pillarB;
    public GateEvent btnLeft;
    public GateEvent btnRight;
    public SoundEvent btnSound;

    public class Ring
    {
        public bool isSetIn;
        private GameObject gameObject;
        /// <summary>
        /// Local centers of the ring's first two fixtures; the segment between them is what must
        /// cross the pillar.
        /// </summary>
        private List<Vector3> ringPos = new List<Vector3>();
        public LPFixturePoly[] fixtures;

        public Ring(GameObject go)
        {
            gameObject = go;
            fixtures = go.GetComponents<LPFixturePoly>();
            ringPos.Add(fixtures[0].GetCenterPos());
            ringPos.Add(fixtures[1].GetCenterPos());
        }

        /// <summary>
        /// Bounding-box check, only meaningful once direction has shown pk is collinear with pi–pj.
        /// </summary>
        bool onsegment(Vector3 pi, Vector3 pj, Vector3 pk)
        {
            if ( Mathf.Min(pi.x, pj.x) <= pk.x && pk.x <= Mathf.Max(pi.x, pj.x) && 
                 Mathf.Min(pi.y, pj.y) <= pk.y && pk.y <= Mathf.Max(pi.y, pj.y) )
                return true;
            return false;
        }

        /// <summary>
        /// Cross product whose sign tells which side of line pi–pj point pk lies on. With pi=(0,0)
        /// and pj=(1,0), pk=(0,1) gives -1, pk=(0,-1) gives 1, and zero means collinear.
        /// </summary>
        double direction(Vector3 pi, Vector3 pj, Vector3 pk)
        {
            return (pi.x - pk.x) * (pi.y - pj.y) - (pi.y - pk.y) * (pi.x - pj.x);
        }
 
        bool judge(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
        {
            double d1 = direction(p3, p4, p1);
            double d2 = direction(p3, p4, p2);
            double d3 = direction(p1, p2, p3);
            double d4 = direction(p1, p2, p4);
            // The segments properly cross when each one's endpoints lie on opposite sides of the
            // other; otherwise an endpoint lying on the other segment still counts.
            if ( d1 * d2 < 0 && d3 * d4 < 0 )
                return  true;
            else if (d1 == 0 && onsegment(p3, p4, p1))
                return true;
            else if (d2 == 0 && onsegment(p3, p4, p2))
                return true;
            else if (d3 == 0 && onsegment(p1, p2, p3))
                return true;
            else if (d4 == 0 && onsegment(p1, p2, p4))
                return  true;
            return false;
        }
        public bool checkSetIn(Vector3[] pillar)
        {
            // A missing or destroyed ring counts as placed.
            if (gameObject == null)
                return true;
            // Without a pillar no ring is ever placed.
            if (pillar == null)
                return false;
            // Recomputed on each call so the test follows the ring as it moves.
            Vector3[] ringPosWorld = LPShapeTools.TransformPoints(gameObject.transform, Vector3.zero, ringPos);
            if (judge(ringPosWorld[0], ringPosWorld[1], pillar[0], pillar[1]))
                return true;
            return false;
        }
    }

    void Awake()
    {  
        ringList = new List<Ring>();
        foreach (GameObject item in rings)
        {
            Ring r = new Ring(item);
            ringList.Add(r);
        }

        if (pillar != null)
        {
            // Expects at least two chain fixtures on the pillar.
            LPFixtureChainShape[] fixtures = pillar.GetComponents<LPFixtureChainShape>();
            pillarA = LPShapeTools.TransformPoints(pillar.transform, Vector3.zero, fixtures[0].GetPoints());
            pillarB = LPShapeTools.TransformPoints(pillar.transform, Vector3.zero, fixtures[1].GetPoints());
        }
        EventManager.addAction(Event_ID.openSlug, activeRing);
    }

    void OnDestroy()
    {
        EventManager.removeAction(Event_ID.openSlug, activeRing);
    }

    public void activeRing(System.Object o)
    {
        isActive = true;
    }

    void Update()
    {
        if (!isActive)
            return;
        // A ring counts if it crosses either pillar outline; pillarB is only tried when pillarA
        // fails.
        int count = 0;
        foreach (Ring item in ringList)
        {
            if (item.checkSetIn(pillarA))
                count++;
            else if (item.checkSetIn(pillarB))
                count++;
        }
        // With no rings, 0 equals 0 and the win fires as soon as the game is active. Clearing
        // isActive makes the win happen once per openSlug.
        if (count == ringList.Count && gate != null && !gate.CanResponce)
        {
            isActive = false;
            gate.openGate(false,false);
            SoundEvent s = FrameWork.ABootStrap.GetInstance<Game.BootStrap>().ringGameWinSound;
            if (s != null)
                s.play();
            Debug.Log("套圈成功");
        }
        // Reached only while active; A wins over D in the same frame.
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (btnLeft)
            {
                btnLeft.openGate(false, true);
                if (btnSound != null)
                {
                    btnSound.handle(FMODUnity.EmitterGameEvent.ClickOpenEvent, gameObject);
                    btnSound.play();
                }
            }
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            if (btnRight)
            {
                btnRight.openGate(false, true);
                if (btnSound != null)
                {
                    btnSound.handle(FMODUnity.EmitterGameEvent.ClickOpenEvent, gameObject);
                    btnSound.play();
                }
            }
        }
    }
}
