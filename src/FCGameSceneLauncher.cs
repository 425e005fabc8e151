/*
 * When the scene starts, sends three framework events that put player input into map mode and turn
 * on normal input and game pausing.
 */
using UnityEngine;
using FrameWork;
using FMODUnity;

public class FCGameSceneLauncher : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // 切换到地图
        EventManager.dispatchEvent((int)PropertyType.EnablePlayer, (int)InputEnableType.Map);
        // 允许喷射
        EventManager.dispatchEvent((int)PropertyType.EnableNormalInput);
        // 允许暂停游戏
        EventManager.dispatchEvent((int)PropertyType.EnablePauseGame);
    }
}
