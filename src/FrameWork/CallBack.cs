/*
 * Declares delegate types for callbacks that take nothing, a float delta, a GameObject or one
 * generic parameter.
 */
using FrameWork;
using UnityEngine;

namespace FrameWork
{
public class CallBack
{
    public delegate void voidCallBack();
    public delegate void floatCallBack(float delta);
    public delegate void goCallBack(GameObject go);
    public delegate void loadXmlCallBack();
    public delegate void typeCallBack<T>(T param);
}
}
