/*
 * Shows help stories by id, half a second after a request, and switches off every other story
 * panel. Requests come from the show-help event, or from an id set through ForceToShow that is
 * shown on the next OnEnable. Hiding scales the visible story down and deactivates it 0.6 s later.
 * It then either shows the next story in the list or hides the parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryManager: MonoBehaviour {
    [System.Serializable]
    public class Story {
        public string id;
        public GameObject panel;
        public int storyMessageIndex;
        public Text messageLabel;
        public GameObject additionalPanel;
        public bool advanceToNext;

        public void Show () {
            messageLabel.text = SentencesReader.instance.Translation (storyMessageIndex);
            panel.SetActive (true);
            iTween.ScaleFrom (panel, iTween.Hash ("delay", 0.0f, "duration", 0.5f, "scale", Vector3.zero, "easeType", iTween.EaseType.easeOutBack));
        }
        public void Hide () {
            iTween.ScaleTo (panel, iTween.Hash ("delay", 0.0f, "duration", 0.5f, "scale", Vector3.zero, "easeType", iTween.EaseType.easeOutBack));
        }
        void PlayAnim () {
            if (additionalPanel) {
                additionalPanel.SetActive (true);
            }
        }

    }

    public GameObject storiesParent;
    public List<Story> stories;
    GameObject goStory;
    float hideTime;
    string idToShow = string.Empty;
    string nextStory = string.Empty;
    void OnEnable () {
        // A pending forced id is shown on enable, and OnDisable discards it.
        if (idToShow != string.Empty) {
            ShowStory (idToShow);
        }

        // Removing the handler before adding it keeps a single subscription across repeated
        // enables.
        EventManager.OnShowHelp -= ShowStory;
        EventManager.OnShowHelp += ShowStory;
    }
    void OnDisable () {
        EventManager.OnShowHelp -= ShowStory;
        idToShow = string.Empty;
    }
    void ForceToShow (string storyId) {
        idToShow = storyId;
    }
    public void ShowStory (string id) {
        StartCoroutine (WaitToShow (id));
    }
    public void HideStory () {
        Hide ();
    }
    IEnumerator WaitToShow (string id) {
        yield return new WaitForSeconds (0.5f);
        Show (id);
    }
    void Show (string id) {
        storiesParent.SetActive (true);
        foreach (Story story in stories) {
            // The match on id is exact. If no story matches, every panel is switched off while the
            // parent is still activated.
            if (story.id.CompareTo (id) == 0) {
                story.Show ();
            } else {
                story.panel.SetActive (false);
            }
        }
        // Contains is a substring test, so showing "a" also clears a pending "ab".
        if (idToShow.Contains (id)) {
            idToShow = string.Empty;
        }
    }
    void Hide () {
        bool nextState = false;
        for (int i = 0; i < stories.Count; i++) {
            Story s = stories[i];
            // Only the first active panel in list order is hidden.
            if (s.panel.activeSelf) {
                nextState = s.advanceToNext;
                // The next story is the list entry at i + 1, not one looked up by id.
                nextStory = nextState ? stories[i + 1].id : string.Empty;
                // Clearing the flag means a story chains onward only the first time it is hidden.
                s.advanceToNext = false;
                goStory = s.panel;
                s.Hide ();
                // 0.6 s outlasts the 0.5 s scale tween, so the panel is deactivated after it has
                // shrunk.
                hideTime = 0.6f;
                break;
            }
        }
        StartCoroutine (WaitForAnimationEnds (nextState));
    }
    IEnumerator WaitForAnimationEnds (bool next) {
        yield return new WaitForSeconds (hideTime);
        goStory.SetActive (false);
        if (next) {
            ShowNext ();
        } else {
            HideParent ();
        }
    }
    void HideParent () {
        storiesParent.SetActive (false);
    }
    void ShowNext () {
        ShowStory (nextStory);
    }
}
