using DG.Tweening;
using UnityEngine;

public class SurpriseParent : MonoBehaviour
{
    DOTweenAnimation dta;
    BoxCollider boxCol;
    GameObject childGo;
    NextMatchData nmd;
    SavedPlayerData spd;

    float newPosHor;

    /// <summary>
    /// Only used in the world cup; in any other mode the object turns itself off before anything
    /// else is set up.
    /// </summary>
    void Awake()
    {
        nmd = FilesOperations.ReadNextMatchData();
        if (nmd.gameMode != (int)GameTypes.WorldCup)
        {
            gameObject.SetActive(false);
            enabled = false;
            return;
        }

        dta = GetComponent<DOTweenAnimation>();
        boxCol = GetComponent<BoxCollider>();
        childGo = transform.GetChild(0).gameObject;

        // The saved flag is reset for each match, so the bonus can be hit once per match.
        SerializationManager.SaveFile("GetHardCoinRewardGame", false);
    }

    void OnEnable()
    {
        //Put Parent in the right position
        newPosHor = nmd.isHome == 1 ? 15f : -15f;
        transform.position = new Vector3(newPosHor, transform.position.y, transform.position.z);

        // The first showing comes after 1 to 10 seconds, because the upper int bound is exclusive,
        // and then again every 60 seconds. Each showing hides after 20 seconds.
        InvokeRepeating("Init", Random.Range(1, 11), 60f);
    }

    void Start()
    {

    }

    void Init()
    {
        if (!SerializationManager.ReadFileBool("GetHardCoinRewardGame", false))
        {
            childGo.SetActive(true);
            dta.DOPlay();
            Invoke("HideUntilNextTime", 20f);
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Only a ball hit on the shown surprise on the player's turn pays out, once: the flag is
        // set 0.4 seconds later.
        if (col.tag == "ball" && GlobalGameManager.whosTurn == "player" && childGo.activeSelf && !IsInvoking("HideSuccesful"))
        {
            spd = FilesOperations.ReadSavedPlayerData();
            spd.addedPlayerHardCoins += GlobalConfiguration.surpriseHardCoinsReward;
            FilesOperations.SavePlayerData(spd);

            Invoke("HideSuccesful", .4f);
        }
    }

    void HideSuccesful()
    {
        SerializationManager.SaveFile("GetHardCoinRewardGame", true);
        gameObject.SetActive(false);
    }

    void HideUntilNextTime()
    {
        childGo.SetActive(false);
    }

}
