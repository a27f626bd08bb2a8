using UnityEngine;

/// <summary>
/// A planet's atmosphere, which the magnet arm aims at when it can be looked at.
/// </summary>
public class Atmosphere : MonoBehaviour
{
    public bool CanBeLookedAt;
}
