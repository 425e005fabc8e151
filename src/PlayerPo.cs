/*
 * Player record holding a new-player flag plus sound and music volumes.
 */
using UnityEngine;
using FrameWork;

public class PlayerPo : BasePO
{
    public int isNewPlayer { set; get; }
    public int SoundVolume { set; get; }
    public float MusicVolume { set; get; }
}
