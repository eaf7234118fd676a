/*
 * Game-service menu that labels itself for Google Play and lays out the leaderboard, achievement
 * and sign-out buttons by sign-in state. Entering signs the player in when needed, locking the
 * scene until the authentication callback arrives. Leaderboard and achievement taps sync reporters
 * and open the platform UI, authenticating first when signed out. Sign-out unauthenticates and
 * switches to the signed-out layout, and SetButton is the one place that moves the buttons.
 */
using UnityEngine;
using PriveLio.Store;
using PriveLio;

public class GameServicePopupHandler : MonoBehaviour, IPopupWnd
{
    [SerializeField]
    private Camera cam = null;
    [SerializeField]
    private GameObject curtain = null;

    public tk2dTextMesh title;

    public GameObject signout;
    public GameObject leaderboard;
    public GameObject achievement;

    /// <summary>
    /// Set to true on each entry, so branches guarded by isAndroid == false are skipped once
    /// OnEnterPopup has run.
    /// </summary>
    private bool isAndroid = false;
    
    public void DoDataExchange()
    {}
    
    public void OnEnterPopup(object param)
    {       
        isAndroid = true;
        title.text = "Google Play";
        title.Commit();

        if (!Context.SocialPlatformBase.Authenticated)
        {
            Scene.Lock(true, "Loading");
            Context.SocialPlatformBase.Authenticate(delegate (bool success)
            {
                if (Scene.IsLocked) Scene.Unlock();
                // The signed-in layout is used only when authentication succeeded.
                SetButton(isAndroid && success);
            });
        }
        else
        {
            SetButton(isAndroid && true);
        }
    }
    
    public void OnLeavePopup()
    {}
    
    // Button Click Methods
    private void OnClickLeaderboard(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickLeaderboard : item is null");

        BMSoundHelper.Play("button_click");

        if(Context.SocialPlatformBase.Authenticated == true)
        {
            SocialInfoReporter.SyncLeaderBoard();
            LeaderBoardReporter.SyncLeaderBoard();
            // With isAndroid true, the leaderboard path syncs social and leaderboard data but not
            // achievements.
            if(isAndroid == false)
            {
                AchievementReporter.SyncAchievement();
            }

            Context.SocialPlatformBase.ShowLeaderboardUI();

            SetButton(isAndroid && true);
        }
        else
        {
            // When signed out, the sync and UI calls wait until authentication succeeds, and a
            // failure only resets the layout.
            Scene.Lock(true, "Loading");
            Context.SocialPlatformBase.Authenticate(delegate (bool success)
            {
                if (Scene.IsLocked) Scene.Unlock();

                if (success)
                {
                    SocialInfoReporter.SyncLeaderBoard();
                    LeaderBoardReporter.SyncLeaderBoard();
                    if (isAndroid == false)
                    {
                        AchievementReporter.SyncAchievement();
                    }
                    Context.SocialPlatformBase.ShowLeaderboardUI();
                }

                SetButton(isAndroid && success);
            });
        }
    }

    private void OnClickAchievement(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickAchievement : item is null");

        BMSoundHelper.Play("button_click");

        if(Context.SocialPlatformBase.Authenticated == true)
        {
            // The achievement path mirrors the leaderboard path: with isAndroid true, the
            // leaderboard sync is skipped.
            SocialInfoReporter.SyncAchievements();
            AchievementReporter.SyncAchievement();
            if (isAndroid == false)
            {
                LeaderBoardReporter.SyncLeaderBoard();
            }

            Context.SocialPlatformBase.ShowAchievementsUI();

            SetButton(isAndroid && true);
        }
        else
        {
            Scene.Lock(true, "Loading");
            Context.SocialPlatformBase.Authenticate(delegate (bool success)
            {
                if (Scene.IsLocked) Scene.Unlock();

                if (success)
                {
                    SocialInfoReporter.SyncAchievements();
                    AchievementReporter.SyncAchievement();
                    if (isAndroid == false)
                    {
                        LeaderBoardReporter.SyncLeaderBoard();
                    }
                    
                    Context.SocialPlatformBase.ShowAchievementsUI();
                }

                SetButton(isAndroid && success);
            });
        }
    }

    private void OnClickSignOut(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickSignOut : item is null");

        BMSoundHelper.Play("button_click");

        // The layout switches straight away, without waiting to confirm the sign-out.
        Context.SocialPlatformBase.UnAuthenticate();
        SetButton(false);
    }

    private void SetButtonSignOut()
    {
        // Invoke finds SignOutButton by name and runs it 0.8 s later.
        this.Invoke("SignOutButton", 0.8f);
    }

    private void SignOutButton()
    {
        // The layout changes only if authentication has really gone by the time this runs.
        if(!Context.SocialPlatformBase.Authenticated)
        {
            SetButton(false);
        }
    }

    private void SetButton(bool isSignin)
    {
        // Signed in: sign-out is shown, the leaderboard sits at y -1 and achievements at y -3.
        // Signed out: sign-out is hidden and both move up, to y 0.2 and y -2.
        if(isSignin)
        {
            this.signout.gameObject.SetActive(true);
            this.leaderboard.transform.localPosition = new Vector3(0f, -1f, 0f);
            this.achievement.transform.localPosition = new Vector3(0f, -3f, 0f);
        }
        else
        {
            this.signout.gameObject.SetActive(false);
            this.leaderboard.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            this.achievement.transform.localPosition = new Vector3(0f, -2f, 0f);
        }
    }

    // Prototype Event Methods
    void OnEscape()
    {
        // Escape behaves like the close button, sound included.
        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("GameServicePopup");
    }


    // Button Click Methods
    void OnClickClose(tk2dUIItem item)
    {
        PriveLio.Diagnostics.Debugger.Assert(item != null, "GoogleGameServicePopupHandler.OnClickClose : item is null");

        BMSoundHelper.Play("button_click");
        Scene.ClosePopup("GameServicePopup");
    }

}
