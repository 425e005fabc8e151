using UnityEngine;

/// <summary>
/// 传输门
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class TransmitGate : MonoBehaviour
{
}
