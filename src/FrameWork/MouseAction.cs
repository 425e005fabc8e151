/*
 * Empty MonoBehaviour; attaching it adds no behavior.
 */
using UnityEngine;

namespace FrameWork
{
public class MouseAction : MonoBehaviour {
  
}
}
