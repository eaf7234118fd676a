/*
 * Links a Facebook login to Firebase Authentication and keeps one JSON save per user in Firebase
 * Storage. FBLogIn asks Facebook for user_friends. SetFBInfo then reads the profile, keeps its id
 * in PlayerPrefs and calls FacebookAuth, which signs Firebase in with the Facebook access token.
 * Upload and Download use the object <Firebase user id>/data.json under the shared bucket
 * reference and report a RESULT on the main thread.
 */
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Extensions;
using Firebase.Storage;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class DataSync
{
    /// <summary>
    /// storage_ref below is built from storage during static initialisation, and field initialisers
    /// run in textual order, so storage must stay declared before it.
    /// </summary>
    private static FirebaseAuth auth = FirebaseAuth.DefaultInstance;
    private static FirebaseStorage storage = FirebaseStorage.DefaultInstance;
    // Create a storage reference from our app
    private static StorageReference storage_ref = storage.GetReferenceFromUrl("gs://YOUR_STORAGE_BUCKET.appspot.com");


    /// <summary>
    /// Removes the id saved by SetFBInfo and calls the callback at once; nothing here signs out of
    /// Firebase.
    /// </summary>
    public static void FBLogOut(Action _callback)
    {
        FB.LogOut();
        PlayerPrefs.DeleteKey("DATASYNC_FB_USERID");
        PlayerPrefs.Save();

        if (_callback != null)
            _callback();
    }

    /// <summary>
    /// 로그인
    /// </summary>
    /// <param name="_callback"></param>
    public static void FBLogIn(Action<bool> _callback = null)
    {
        //로그인
        PriveLio.Platform.SetRecoverPoint("facebooklogin");
        // The callback gets false when the device is offline or Facebook reports no login;
        // otherwise SetFBInfo decides the result later.
        FB.LogInWithReadPermissions(new List<string>() { "user_friends" }, (result) =>
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (FB.IsLoggedIn)
                    SetFBInfo(_callback);
                else
                {
                    if (_callback != null)
                        _callback(false);
                }
            }
            else
            {
                if (_callback != null)
                    _callback(false);
            }
        });
    }

    

    private static void SetFBInfo(Action<bool> _callback = null)
    {
        // Any non-null response counts as success: its raw JSON is read into MyInfo and the id
        // saved under DATASYNC_FB_USERID. The callback gets true right after FacebookAuth is
        // started, before the Firebase sign-in has finished.
        FB.API("me?fields=id,first_name,last_name,picture", HttpMethod.GET, (meResponse) =>
        {
            if (meResponse != null)
            {
                var json = meResponse.RawResult;
                MyInfo fbme = JsonReader.Deserialize<MyInfo>(json);

                PlayerPrefs.SetString("DATASYNC_FB_USERID", fbme.id);
                PlayerPrefs.Save();

                DWATTHelper.logEvent("FB.Login", AccessToken.CurrentAccessToken.UserId, string.Empty);

                FacebookAuth();

                if (_callback != null)
                    _callback(true);
            }
            else
            {
                if (_callback != null)
                    _callback(false);
            }
        });
    }

    /// <summary>
    /// Trades the current Facebook access token for a Firebase credential. ContinueWith does not
    /// return to Unity's main thread; cancel and error only log, and success logs the Firebase user
    /// id as an event.
    /// </summary>
    private static void FacebookAuth()
    {
        var credential = FacebookAuthProvider.GetCredential( AccessToken.CurrentAccessToken.TokenString);
        auth.SignInWithCredentialAsync(credential).ContinueWith(task => {
            if (task.IsCanceled) 
            {
                UnityEngine.Debug.Log("SignInWithCredentialAsync was canceled.");
                return;
            }
            if (task.IsFaulted)
            {
                UnityEngine.Debug.Log("SignInWithCredentialAsync encountered an error: " + task.Exception);
                return;
            }

            if( auth.CurrentUser != null )
                DWATTHelper.logEvent("DataSync.UID", auth.CurrentUser.UserId );
        });
    }

    /// <summary>
    /// OK is an alias of SUCCESS, so both equal 0, FILE_NOT_FOUND is 1 and FAIL is 2.
    /// </summary>
    public enum RESULT
    {
        SUCCESS,
        OK = SUCCESS,
        FILE_NOT_FOUND,
        FAIL
    }

    public static void Upload(string json, Action<RESULT> _callback)
    {

        if (auth.CurrentUser == null)
            FacebookAuth();


        byte[] data = Encoding.UTF8.GetBytes(json);


        string userpath = auth.CurrentUser.UserId + "/data.json";
        // Captured by the continuation: it becomes FAIL on fault or cancel and otherwise stays
        // SUCCESS, overwriting any earlier save at the same path.
        RESULT result = RESULT.SUCCESS;
        var uploadTask = storage_ref.Child(userpath).PutBytesAsync(data).ContinueWithOnMainThread((task) =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                UnityEngine.Debug.Log(task.Exception.ToString());
                result = RESULT.FAIL;
            }
            else
            {
                
            }

            if (_callback != null)
                _callback(result);
        });
    }

    /// <summary>
    /// Reads the path Upload writes; GetBytesAsync refuses objects over 1024*1024 bytes (1 MiB),
    /// which arrives as a fault.
    /// </summary>
    public static void Download(Action<RESULT, string> _callback)
    {
        if (auth.CurrentUser == null)
            FacebookAuth();

        string path = auth.CurrentUser.UserId + "/data.json";

        // Stays empty unless the read succeeds, so callers get an empty string together with
        // FILE_NOT_FOUND or FAIL.
        string data = string.Empty;
        RESULT result = RESULT.SUCCESS;
        storage_ref.Child(path).GetBytesAsync(1024*1024).ContinueWithOnMainThread((task) =>
        {
            if (!task.IsFaulted)
            {
                data = Encoding.UTF8.GetString(task.Result);
            }
            else
            {
                var exception = task.Exception;

                if( exception != null )
                {
                    // Only the first inner exception is checked: a StorageException with error
                    // code ErrorObjectNotFound gives FILE_NOT_FOUND, anything else FAIL.
                    var storageException = exception.InnerExceptions[0] as Firebase.Storage.StorageException;
                    if (storageException != null && storageException.ErrorCode == StorageException.ErrorObjectNotFound)
                        result = RESULT.FILE_NOT_FOUND;
                    else
                        result = RESULT.FAIL;
                }
            }

            if (_callback != null)
                _callback(result, data);
        });
    }
}
