/*
 * Spawns a floating "+score" text from a pool whenever the player is awarded points, except in
 * tutorial mode.
 */
using UnityEngine;

public class ScoreFloaters : MonoBehaviour {
    FloaterPool _floaterPool;
    FloaterPool floaterPool {
        get { return _floaterPool ?? (_floaterPool = Hierarchy.GetComponentWithTag<FloaterPool>()); }
    }

    public Scoring scoring;
    public GameObject floater;

    void Start() {
        if (TutorialMode.tutorialEnabled) {
            return;
        }
        // Only the player's awards produce a floater, showing text such as "+150".
        scoring.onScoreAwarded.Subscribe((combatant, score) => {
            if (combatant.isPlayer) {
                ShowFloater(score);
            }
        });
    }

    public void ShowFloater(int score) {
        Floater f = floaterPool.GetFloater(floater);
        f.StartFloater(string.Format("+{0}", score));
    }
}
