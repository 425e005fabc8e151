/*
 * Spawns jellies on a schedule set by timeList. init stops both appear effects and schedules
 * SpawnJelly at timeList[count] seconds. Each SpawnJelly restarts the effect for type (0 purple,
 * otherwise yellow), schedules dellyCreateJelly two seconds later to instantiate arrObj[type]
 * under this object and hand it to Mariobros, then schedules the next spawn.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class JellyConfig : MonoBehaviour
{
    public List<float> timeList;
    [HideInInspector]
    public int count;
    GameObject[] arrObj;
    Game.Mariobros marioGame;
    private int type;
    private ParticleSystem appearPurpleParticle;
    private ParticleSystem appearYellowParticle;

    public void init(GameObject[] tArrObj, int type, ParticleSystem purpleParticle, ParticleSystem yellowParticle)
    {
        arrObj = tArrObj;
        this.type = type;
        this.appearPurpleParticle = purpleParticle;
        this.appearYellowParticle = yellowParticle;
        appearPurpleParticle.Stop();
        appearYellowParticle.Stop();
        Invoke("SpawnJelly", timeList[count]);

        marioGame = FindObjectOfType<Game.Mariobros>();
    }

    void SpawnJelly()
    {

        if (type == 0)
        {
            if (appearPurpleParticle.isPaused || appearPurpleParticle.isStopped)
            {
                appearPurpleParticle.Stop();
                appearPurpleParticle.Play();
            }
        }
        else
        {
            if (appearYellowParticle.isPaused || appearYellowParticle.isStopped)
            {
                appearYellowParticle.Stop();
                appearYellowParticle.Play();
            }
        }
        Invoke("dellyCreateJelly", 2);

        count++;
        if (count < timeList.Count)
        {
            // Delays are gaps between consecutive entries, so entries are times from init:
            // timeList [1, 3, 4] spawns at 1, 3 and 4 s and creates jellies at 3, 5 and 6 s.
            Invoke("SpawnJelly", timeList[count] - timeList[count - 1]);
        }
    }
    void dellyCreateJelly()
    {
        var obj = Instantiate(arrObj[type]);
        obj.setParent(transform, true);
        obj.name = "Jelly" + type + count;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
        LPShapeTools.InitLPFixture(obj);
        marioGame.AddJelly(obj, type);
        var sound = this.Boot<Game.BootStrap>().marioJellySound;
        if (sound != null)
            sound.play();
    }
}
