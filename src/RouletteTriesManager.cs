using System.Collections;
using UnityEngine;

/// <summary>
/// The ticket roulette's wheel and prize table. Each try has its own eight 45-degree sectors of
/// soft-coin prizes; a spin stops on a random sector, shows its prize and moves to the next try.
/// </summary>
public class RouletteTriesManager : MonoBehaviour
{
    [Header("Wheel")]
    public Transform rouletteWheel;
    public float spinTime = 3f;

    // Soft coins of each sector, one row a try; after the last try the first comes back.
    private static readonly int[][] prizes =
    {
        new int[] { 100, 250, 150, 500, 200, 300, 150, 1000 },
        new int[] { 200, 500, 300, 750, 250, 400, 300, 1500 },
        new int[] { 300, 750, 500, 1000, 400, 600, 500, 2500 }
    };

    private const string tryKey = "RouletteTryIndex";
    private const float sectorAngle = 45f;

    public static int GetRewardByIndexes(int tryIndex, int rewardIndex)
    {
        return prizes[tryIndex][rewardIndex];
    }

    void OnEnable()
    {
        EventManager.OnRouletteStarts -= Spin;
        EventManager.OnRouletteStarts += Spin;
    }

    void OnDisable()
    {
        EventManager.OnRouletteStarts -= Spin;
    }

    void Spin()
    {
        StartCoroutine(Spinning());
    }

    IEnumerator Spinning()
    {
        int tryIndex = SerializationManager.ReadFileInt(tryKey, 0) % prizes.Length;
        int sector = UnityEngine.Random.Range(0, prizes[tryIndex].Length);

        // The wheel turns at the configured torque (degrees a frame at 60 frames a second) and
        // slows down to a stop over spinTime.
        float elapsed = 0;
        while (elapsed < spinTime)
        {
            elapsed += Time.deltaTime;
            float speed = GlobalConfiguration.rouletteTorqueForce * 60f * (1 - elapsed / spinTime);
            rouletteWheel.Rotate(0, 0, -speed * Time.deltaTime);
            yield return null;
        }
        rouletteWheel.eulerAngles = new Vector3(0, 0, sector * sectorAngle);

        EventManager.CallRouletteShowPrize(tryIndex, sector);
        EventManager.CallRouletteEnds();

        int nextTry = (tryIndex + 1) % prizes.Length;
        SerializationManager.SaveFile(tryKey, nextTry);
        EventManager.CallRouletteSetPrizes(nextTry);
    }
}
