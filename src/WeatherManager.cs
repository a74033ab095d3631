using UnityEngine;

/// <summary>
/// Match-scene marker that InfoMessages looks up; it holds no behaviour.
/// </summary>
public class WeatherManager : MonoBehaviour
{
}
