/*
 * Inspector-set id, stay time, move time and size for a camera path point.
 */
using UnityEngine;
using System;


public class cameraPathCfg: MonoBehaviour {

    public Int16 id;

    //石板停顿时间
    public float stayTime;

    public float moveTime;

    public float size;

}
