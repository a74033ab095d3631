// Stand-in for DOTween's DOTweenAnimation component: not the real DOTween. An animation only
// keeps time: once played it runs for delay + duration (scaled time), then invokes onComplete.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour, ITicker
    {
        public string id = "";
        public float delay;
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();

        float elapsed;
        bool playing;

        // Resumes a paused animation; a finished or never started one plays from the start.
        public void DOPlay()
        {
            if (playing) return;
            if (elapsed >= delay + duration) elapsed = 0;
            Run();
        }

        public void DORestart()
        {
            elapsed = 0;
            Run();
        }

        // The ById calls reach every animation with that id on this GameObject.
        public void DOPlayById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
            {
                if (a.id == id) a.DOPlay();
            }
        }

        public void DORestartById(string id)
        {
            foreach (var a in GetComponents<DOTweenAnimation>())
            {
                if (a.id == id) a.DORestart();
            }
        }

        void Run()
        {
            playing = true;
            if (!Engine.tickers.Contains(this)) Engine.tickers.Add(this);
        }

        GameObject ITicker.TickOwner => gameObject;

        bool ITicker.Tick(float deltaTime)
        {
            if (!playing) return false;
            elapsed += deltaTime;
            if (elapsed < delay + duration) return true;
            playing = false;
            onComplete.Invoke();
            return playing;
        }
    }
}
