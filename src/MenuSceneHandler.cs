/*
 * Placeholder handler for a menu scene. Its lifecycle methods do nothing, and its start button
 * only writes a log message.
 */
using UnityEngine;

public class MenuSceneHandler : MonoBehaviour, IGameScene, IHandlerBase
{
    public void DoDataExchange ()
    {
    }

    public void OnEnterScene (object param)
    {
    }

    public void OnLeaveScene ()
    {
    }

    #region UNITY_MESSAGES

    #endregion

    #region BUTTON_MESSAGES

    public void OnClickStart ()
    {
        Debug.Log ("Start!!!");
    }
    #endregion
}
