using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A formation of five caps, loaded from Resources/Formations.
/// Positions are world x and z on the pitch, y unused (keep the cap's own height). x runs along
/// the pitch from goal to goal, z across it; the centre spot is (0, -0.7) as in
/// GlobalGameManager.ballStartingPosition. The home side plays on x &lt; 0 and attacks +x; the other
/// side mirrors a position as (-x, y, z).
/// </summary>
public class Formation : ScriptableObject
{
    public int formIndex;
    public string formName;
    public Sprite formIcon;
    // Goalkeeper first, then the four field caps.
    public List<Vector3> capsPositions = new List<Vector3>();
}
