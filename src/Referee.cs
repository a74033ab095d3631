/*
 * Drives the referee on the pitch. Fouls raised through EventManager play a whistle and are passed
 * to the game manager, and callers move the referee to the centre and back through
 * LaunchAnimation. Each move is an iTween chain: a short shake that calls Move by name, then a
 * 1.5-second path walk that calls AnimComplete by name, so those method names must match the
 * strings. toCenter is set by the callers or by the move events, and it is read only when Move
 * runs, where it picks the path. LaunchAnimation waits on animComplete, which is set by
 * AnimComplete or, once the game is finished, by FoulOut.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Referee : MonoBehaviour
{
    [Header("Sound FX")]
    public AudioClip startSfx;
    public AudioClip faultSfx;
    public AudioClip endSfx;
    public GameObject whistleFx;
    [Space]
    public Transform[] returnPath;
    public Transform[] toCenterPath;
    [HideInInspector]
    public bool refEnds;

    AudioSource refereeSfx;
    GlobalGameManager ggm;

    Vector3 refereeOriginalPosition;
    Vector3 refereeCenterPosition;

    bool toCenter;
    bool animComplete;


    // Inittialization
    void Awake()
    {
        ggm = FindObjectOfType<GlobalGameManager>();
        refereeOriginalPosition = transform.position;
        refereeCenterPosition = new Vector3(0,2.47f,-0.7f);

        refereeSfx = GetComponent<AudioSource>();
    }

    // Events
    void OnEnable()
    {
        // Removing each handler before adding it keeps a single subscription even if OnEnable runs
        // again without OnDisable.
        EventManager.OnRefereeMoveCenter -= RefereeToTheCenter;
        EventManager.OnRefereeMoveCenter += RefereeToTheCenter;

        EventManager.OnRefereeMoveAway -= RefereeToOriginal;
        EventManager.OnRefereeMoveAway += RefereeToOriginal;

        EventManager.OnFoul -= Foul;
        EventManager.OnFoul += Foul;
    }

    void OnDisable()
    {
        EventManager.OnRefereeMoveCenter -= RefereeToTheCenter;
        EventManager.OnRefereeMoveAway -= RefereeToOriginal;
        EventManager.OnFoul -= Foul;
    }

    // Foul
    void Foul(bool isPlayerFault)
    {
        refereeSfx.PlayOneShot(faultSfx);
        ggm.FoulDetected(isPlayerFault);
    }

    // Referee Events
    void RefereeToTheCenter()
    {
        toCenter = true;
    }

    void RefereeToOriginal()
    {
        toCenter = false;
    }

    // Animate
    IEnumerator ToTheCenter()
    {
        float elapsedTime = 0;
        while (elapsedTime < 1)
        {
            // Dividing by 1.8 makes the loop last about 1.8 seconds, and because each step lerps
            // from the current position, the referee eases in toward the centre.
            elapsedTime += Time.deltaTime / 1.8f;
            transform.position = Vector3.Lerp(transform.position, refereeCenterPosition, elapsedTime);
            yield return new WaitForEndOfFrame();
        }

        whistleFx.SetActive(true);
    }

    IEnumerator ToOriginal()
    {
        float elapsedTime = 0;
        whistleFx.SetActive(false);
        while (elapsedTime < 1)
        {
            // This lerps from the fixed centre rather than from the current position, so the walk
            // back takes about 0.8 seconds at a steady rate.
            elapsedTime += Time.deltaTime / .8f;
            transform.position = Vector3.Lerp(refereeCenterPosition, refereeOriginalPosition, elapsedTime);
            yield return new WaitForEndOfFrame();
        }
    }

    // Launch
    public IEnumerator LaunchAnimation(bool _toCenter)
    {
        // animComplete is cleared before the move starts, so the wait below holds until this
        // move's own AnimComplete.
        refEnds = false;
        toCenter = _toCenter;
        animComplete = false;

        if (toCenter)
        {
            FoulIn();
        }
        else
        {
            FoulOut();
        }

        // Wait for animation end
        while (!animComplete)
        {
            yield return new WaitForEndOfFrame();
        }

        // AnimComplete has already set refEnds, but the half-second pause keeps the coroutine
        // running, so callers that yield on it resume only after the pause.
        yield return new WaitForSeconds(.5f);
        refEnds = true;
    }

    public void EndOfGame()
    {
        toCenter = true;
        // This is the same shake-then-move chain as FoulIn, with the end sound, and the whistle
        // stays on until AnimComplete turns it off.
        iTween.ShakePosition(gameObject, iTween.Hash("time", .8f, "amount", new Vector3(0.5f, 0.3f, 0), "onCompleteTarget", gameObject, "onComplete", "Move"));
        PlaySound(endSfx);
        whistleFx.SetActive(true);
    }

    public void FoulIn()
    {
        refEnds = false;
        toCenter = true;
        iTween.ShakePosition(gameObject, iTween.Hash("time", .8f, "amount", new Vector3(0.5f, 0.3f, 0), "onCompleteTarget", gameObject, "onComplete", "Move"));
        PlaySound(faultSfx);
    }

    public void FoulOut()
    {
        // Once the game is over the referee stays where EndOfGame left him, and the move counts as
        // done for LaunchAnimation.
        if (GlobalGameManager.gameIsFinished)
        {
            animComplete = true;
            return;
        }
        
        refEnds = false;
        toCenter = false;
        // The shake is smaller than in FoulIn, and the start whistle plays instead of the foul
        // one.
        iTween.ShakePosition(gameObject, iTween.Hash("time", .8f, "amount", new Vector3(0.2f, 0.1f, 0), "onCompleteTarget", gameObject, "onComplete", "Move"));
        PlaySound(startSfx);
    }

    void Move()
    {
        iTween.MoveTo(gameObject, iTween.Hash("path", toCenter ? toCenterPath : returnPath, "time", 1.5f, "easeType", iTween.EaseType.linear, "onCompleteTarget", gameObject, "onComplete", "AnimComplete"));
    }

    void PlaySound(AudioClip _clip)
    {
        refereeSfx.PlayOneShot(_clip);
        whistleFx.SetActive(true);
    }

    void AnimComplete()
    {
        refEnds = true;
        whistleFx.SetActive(false);
        animComplete = true;
    }

}
