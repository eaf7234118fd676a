/*
 * Pushes saved progress to social leaderboards: best score, cleared level count, total stars and
 * two lollipop counters, each under its own leaderboard id. SyncLeaderBoard recomputes the score
 * and stage values from level records before reporting them.
 */
using UnityEngine;

public class LeaderBoardReporter
{   
    /// <summary>
    /// Forced mode ignores the score argument, so -1 is only a filler here.
    /// </summary>
    public static void SyncLeaderBoard() {
        // Score
        ReportBestScore(true, -1);

        // 스테이지
        ReportBestStage(true);

        // 별
        ReportTotalStarCount();

        // 폭죽
        ReportBombLollipopCount();

        // 무지개
        ReportRainbowLollipopCount();
    }

    
    public static void ReportBestScore(bool isForce, int score) {
        int bestScore = 0;

        // Rebuilds the best score from the level records and saves it, even when the result is
        // lower than the stored value.
        if (isForce) {
            // use forced
            bestScore = 0;
            Data.Theme[] themesList = DataContainer<Data.Root>.Data.themes;

            for (int i = 0, count = themesList.Length; i < count; i++) {
                // Stops at the first theme that is not opened, and likewise at the first unopened
                // episode, so later ones are never scanned.
                if (themesList[i].record.IsOpened == false) {
                    break;
                }

                for (int j = 0, jmax = themesList[i].episodes.Length; j < jmax; j++) {
                    if (themesList[i].episodes[j].record.IsOpened == false) {
                        break;
                    }

                    for (int k = 0, kmax = themesList[i].episodes[j].levels.Count; k < kmax; k++) {
                        // Only the run of cleared levels at the start of each episode counts. For
                        // example, scores 100, 250 and 80 followed by an uncleared level give 250.
                        if (themesList[i].episodes[j].levels[k].record.Cleared == false) {
                            break;
                        }

                        if (bestScore < themesList[i].episodes[j].levels[k].record.Score) {
                            bestScore = themesList[i].episodes[j].levels[k].record.Score;
                        }
                    }
                }
            }

            DataContainer<Data.Root>.Data.gameData.record.BestScore = bestScore;
            DataContainer<Data.Root>.Data.gameData.SaveContext();
        }
        else {
            // use high score
            bestScore = DataContainer<Data.Root>.Data.gameData.record.BestScore;
            // Saves only when the new score beats the stored best; the stored best is reported
            // either way.
            if (bestScore < score) {
                bestScore = score;

                DataContainer<Data.Root>.Data.gameData.record.BestScore = bestScore;
                DataContainer<Data.Root>.Data.gameData.SaveContext();
            }
        }

        string leaderboard = "com.privelio.ap.lollipopmatch3.leaderboard.highscore";
        PriveLio.SocialInfoReporter.ReportScore(bestScore, leaderboard, null);
    }


    public static void ReportBestStage(bool isForce) {
        string leaderboard = "com.privelio.ap.lollipopmatch3.leaderboard.beststage";

        if (isForce) {
            // Forced mode writes the computed count into the record, which unforced calls then
            // report.
            int clearedLevels = DataContainer<Data.Root>.Data.TotalClearedLevelCount;
            PriveLio.SocialInfoReporter.ReportScore(clearedLevels, leaderboard, null);

            DataContainer<Data.Root>.Data.gameData.record.TotalClearedLevelCount = clearedLevels;
        }
        else {
            PriveLio.SocialInfoReporter.ReportScore(DataContainer<Data.Root>.Data.gameData.record.TotalClearedLevelCount, leaderboard, null);
        }
    }


    public static void ReportTotalStarCount() {
        string leaderboard = "com.privelio.ap.lollipopmatch3.leaderboard.starcollector";

        PriveLio.SocialInfoReporter.ReportScore(DataContainer<Data.Root>.Data.TotalStarCount, leaderboard, null);
    }


    public static void ReportBombLollipopCount() {
        string leaderboard = "com.privelio.ap.lollipopmatch3.leaderboard.bomblollipopmania";

        PriveLio.SocialInfoReporter.ReportScore(DataContainer<Data.Root>.Data.gameData.record.BombLollipopCount, leaderboard, null);
    }


    public static void ReportRainbowLollipopCount() {
        string leaderboard = "com.privelio.ap.lollipopmatch3.leaderboard.rainbowlollipopmania";

        PriveLio.SocialInfoReporter.ReportScore(DataContainer<Data.Root>.Data.gameData.record.RainbowLollipopCount, leaderboard, null);
    }
}
