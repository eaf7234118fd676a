/*
 * Drives the in-game score display. While enabled, it listens to relay events. When a game is
 * readied, it resets the text, progress bar and stars. On each score change, it animates the
 * number and sizes the bar against the third score threshold. When a star is achieved, it swaps
 * the star sprites and plays the effect and sound once per star per game.
 */
using PriveLio;
using UnityEngine;

public class ScoreProgress : MonoBehaviour {

    public tk2dTextMesh scoreText;
    public tk2dSlicedSprite progressFg;
    public tk2dSprite[] stars;
    /// <summary>
    /// Tracks which stars have already played their effect; OnGameReady replaces it for each game.
    /// </summary>
    private bool[] isAchievedScores = new bool[3];
    /// <summary>
    /// About 0.333, the sprite border used once the bar is wide enough for it.
    /// </summary>
    private float border = 5f / 15f;

    void OnEnable() {
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnGameStart += OnGameStart;
        JMFRelay.OnChangeScore += OnChangeScore;
        JMFRelay.OnAchieveStar += OnAchieveStar;
    }

    public void OnDisable() {
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnGameStart -= OnGameStart;
        JMFRelay.OnChangeScore -= OnChangeScore;
        JMFRelay.OnAchieveStar -= OnAchieveStar;
    }

    void OnGameReady() {
        isAchievedScores = new bool[3];

        scoreText.text = "0";
        scoreText.Commit();

        progressFg.borderLeft = 0;
        progressFg.borderRight = 0;
        progressFg.dimensions = new Vector2(0, 21);

        // Places each star in proportion to its threshold over the final one, scaled by 4; for
        // example, 1000 of 3000 gives x = 1.33.
        stars[0].transform.localPosition = new Vector3((JMFUtils.GM.CurrentLevel.scoreToReach[0] / (float)JMFUtils.GM.CurrentLevel.scoreToReach[2]) * 4, 0, -1);
        stars[1].transform.localPosition = new Vector3((JMFUtils.GM.CurrentLevel.scoreToReach[1] / (float)JMFUtils.GM.CurrentLevel.scoreToReach[2]) * 4, 0, -1);

        for (int i = 0; i < stars.Length; i++) {
            stars[i].spriteName = "score_star";
        }
    }

    void OnGameStart() {
        scoreText.text = "0";
        scoreText.Commit();
    }

    void OnChangeScore(long score) {
        tk2dTextMeshEx.IncreaseNumberWithAnimation(scoreText, (int)score, 0.3f, null);

        // Fills 192 at the third threshold; for example, score 1500 of 3000 gives 96, and the
        // clamps below keep it within 0 to 192.
        float width = 192f * ((float)score / (float)JMFUtils.GM.CurrentLevel.scoreToReach[2]);
        width = Mathf.Min(192f, width);
        width = Mathf.Max(0, width);

        // A very narrow bar grows its left border with width (width 9 gives 0.2), and only a bar
        // of 30 or more gets both borders.
        if (width < 15f) {
            progressFg.borderLeft = width / 45f;
            progressFg.borderRight = 0;
        }
        else if (width < 30) {
            progressFg.borderLeft = border;
            progressFg.borderRight = 0;
        }
        else {
            progressFg.borderLeft = border;
            progressFg.borderRight = border;
        }

        progressFg.dimensions = new Vector2(width, 21);
    }

    void OnAchieveStar(int achieveIndex) {
        for (int i = 0; i < stars.Length; i++) {
            // achieveIndex counts stars, so 2 lights stars 0 and 1.
            bool isAchieved = i < achieveIndex;
            stars[i].spriteName = isAchieved ? "score_star_01" : "score_star";

            // The flag stops a repeated or higher index from replaying the particle and sound for
            // a star already lit.
            if (isAchieved && isAchievedScores[i] == false) {
                stars[i].transform.GetComponentInChildren<ParticleSystem>().Play();
                isAchievedScores[i] = true;
                BMSoundHelper.Play("star_c", false, 1f);
            }
        }
    }
}
