using UnityEngine;

/// <summary>
/// Marks a platform that players do not ride.
/// </summary>
public class HiddenPlatform : MonoBehaviour
{
}
