/*
 * Roulette that awards a team. Enabling shows the locker and draws a spin speed, and the start
 * button hides both and runs Spin. Spin turns the wheel in timed rounds that shrink until it
 * stops. It then snaps to the nearest 45° sector, maps that sector to a team index in group 0,
 * marks the team purchased and shows a reward panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TeamsRoulette : MonoBehaviour {

    [Header ("Roulette UI")]
    public GameObject locker;
    public Transform rouletteSpriteTrf;
    public Button btnStart;
    [Header ("Coach Reward")]
    public GameObject coachRewardPanel;
    public Text rewardTitle;
    public Image rewardIcon;
    public Text rewardMessage;

    float rndAngle;
    int teamIndex;

    void OnEnable () {
        locker.SetActive (true);
        // Seeded with the clock's ticks, so spins are not repeatable and other draws stay
        // unpredictable.
        Random.InitState ((int)System.DateTime.Now.Ticks);
        // Degrees of rotation per frame at full speed, scaled each round by the round length.
        rndAngle = Random.Range (5f, 15f);
        btnStart.onClick.AddListener (Begin);
    }
    void OnDisable () {
        btnStart.onClick.RemoveListener (Begin);
    }
    void Begin () {
        locker.SetActive (false);
        StartCoroutine (Spin ());
        btnStart.gameObject.SetActive (false);
    }
    IEnumerator Spin () {
        float roundTime = 0.5f;
        float accumTime = 0;
        float finalTime = 0;
        // roundTime starts at 0.5 s and drops by 0.02 s each round. That gives roughly 25 rounds
        // of about 0.5, 0.48 … 0.02 s, or about 6.5 s in all. Each frame turns the wheel clockwise
        // by rndAngle times roundTime, so the wheel slows as the rounds shrink.
        while (roundTime > 0) {
            while (roundTime > accumTime) {
                accumTime += Time.deltaTime;
                rouletteSpriteTrf.Rotate (0, 0, rndAngle * -1 * roundTime);
                yield return new WaitForEndOfFrame ();
            }
            roundTime -= 0.02f;
            finalTime = roundTime;
            accumTime = 0;
        }

        float finalAngle = 0;
        // Sectors are 45° wide and centred on multiples of 45; for example, z = 100 snaps to 90
        // and gives team 11. The ranges 0–22.5 and 337.5–360 both give team 8, so there are eight
        // teams over nine ranges.
        if (rouletteSpriteTrf.eulerAngles.z >= 0 && rouletteSpriteTrf.eulerAngles.z < 22.5f) { finalAngle = 0; teamIndex = 8; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 22.5f && rouletteSpriteTrf.eulerAngles.z < 67.5f) { finalAngle = 45; teamIndex = 9; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 67.5f && rouletteSpriteTrf.eulerAngles.z < 112.5f) { finalAngle = 90; teamIndex = 11; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 112.5f && rouletteSpriteTrf.eulerAngles.z < 157.5f) { finalAngle = 135; teamIndex = 28; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 157.5f && rouletteSpriteTrf.eulerAngles.z < 202.5f) { finalAngle = 180; teamIndex = 1; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 202.5f && rouletteSpriteTrf.eulerAngles.z < 247.5f) { finalAngle = 225; teamIndex = 2; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 247.5f && rouletteSpriteTrf.eulerAngles.z < 292.5f) { finalAngle = 270; teamIndex = 3; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 292.5f && rouletteSpriteTrf.eulerAngles.z < 337.5f) { finalAngle = 315; teamIndex = 13; } else
        if (rouletteSpriteTrf.eulerAngles.z >= 337.5f && rouletteSpriteTrf.eulerAngles.z < 360) { finalAngle = 359; teamIndex = 8; }

        // Both vectors lie on the z axis, so each frame moves z toward finalAngle by the fraction
        // accumTime of the remaining gap, reaching it after about 1 s. Using 359 rather than 0
        // keeps the target on the wheel's side, so the settle covers only a few degrees.
        accumTime = 0;
        finalTime = 0;
        while (accumTime < 1) {
            finalTime += Time.deltaTime;
            accumTime = finalTime;
            rouletteSpriteTrf.eulerAngles = Vector3.Slerp (rouletteSpriteTrf.eulerAngles, new Vector3 (0, 0, finalAngle), accumTime);
            yield return new WaitForEndOfFrame ();
        }
        // The reward is granted only after the wheel has settled, and always in team group 0.
        FilesOperations.SetTeamPurchased (0, teamIndex);
        ShowRewardPanel ();
    }
    void ShowRewardPanel () {
        rewardTitle.text = SentencesReader.instance.Translation (179);
        rewardIcon.sprite = TeamsManager.GetTeamIcon (0, teamIndex);
        // The translated message carries a #VAR# placeholder that is replaced by the team name.
        rewardMessage.text = SentencesReader.instance.Translation (178).Replace ("#VAR#", TeamsManager.GetTeamByIndex (0, teamIndex).teamName);
        coachRewardPanel.SetActive (true);
        rewardIcon.GetComponent<DG.Tweening.DOTweenAnimation> ().DOPlayById ("IconFadeIn");
    }
    void CloseCoachReward () {
        coachRewardPanel.SetActive (false);
    }

}
