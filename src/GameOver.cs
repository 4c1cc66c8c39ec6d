/*
 * On first enabling, stops all audio, hides every child, then shows the header with a jingle; one
 * second later it starts results music and shows a random localized comment; four seconds after
 * that it shows the quit, retry and branding buttons. Once the sequence has finished, later
 * enables return at once.
 */
using System.Collections;
using UnityEngine;

public class GameOver : MonoBehaviour {

    public GameObject brandingButton;
    public GameObject gameOverComment;
    public GameObject gameOverHeader;
    public GameObject quitButton;
    public GameObject retryButton;
    private bool sequenceDone;

	void Awake () {}

	// Use this for initialization
	void Start () {
        // Start runs after the first OnEnable, and sequenceDone is set only when the sequence
        // ends, so this reset does not block the first run.
        sequenceDone = false;
	}

	void OnEnable () {
        if (sequenceDone) {
            return;
        }
        Scripts.audioManager.StopAllSFX();
        Scripts.audioManager.StopAllMusic();
        foreach (Transform child in transform) {
            child.gameObject.SetActive(false);
        }
        StartCoroutine("GameOverPanelSequence");
    }

    public IEnumerator GameOverPanelSequence() {
        Debug.Log("GameOverPanelSequence started");
        gameOverHeader.SetActive(true);
        Scripts.audioManager.PlaySFX("Interface/GameOverJingle");
        yield return new WaitForSeconds(1);
        Scripts.audioManager.PlayMusic("Results", Data.Shared["Misc"].d["MusicVolume"].f, -1);
        string missionResultType = MissionManager.missionResult;
        // An empty mission result is treated as "DeathMan".
        if (missionResultType == string.Empty) {
            missionResultType = "DeathMan";
        }
        string commentType = missionResultType;
        gameOverComment.SetActive(true);
        // Picks one of ten variants, for example result "DeathMan" and roll 3 give key
        // "DeathManComment3Text".
        string comment = commentType + "Comment" + Random.Range(1, 11) + "Text";
        gameOverComment.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get(comment);
        Scripts.audioManager.PlaySFX("Interface/InventoryDisAppear");
        yield return new WaitForSeconds(4);
        quitButton.SetActive(true);
        retryButton.SetActive(true);
        brandingButton.SetActive(true);
        Scripts.audioManager.PlaySFX("Interface/InventoryAppear");
        sequenceDone = true;
        Debug.Log("GameOverPanelSequence ended!");
    }
}
