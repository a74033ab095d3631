using UnityEngine;

/// <summary>
/// A stadium, loaded from Resources/Stadiums.
/// </summary>
public class Stadium : ScriptableObject
{
    public string stadName;
    public Sprite stadIcon;
    public Material stadMaterial;
    public PhysicMaterial stadPhysicsMaterial;
}
