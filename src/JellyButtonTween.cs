/// <summary>
/// Squash effect for a tk2d UI button. On press the target shrinks to onDownScale of its resting
/// scale, and on release it springs back, both with an elastic ease over tweenDuration, or
/// instantly when that duration is zero or negative. Awake records the resting scale once, and
/// OnEnable subscribes ButtonDown and ButtonUp to the UI item's events and snaps to rest.
/// TweenButton then drives either the sprite's scale (FENCY) or the target transform's localScale
/// (CHILD).
/// </summary>
public class JellyButtonTween : tk2dUIBaseItemControl {
    public enum TWEEN_MODE {
        FENCY = 0,
        CHILD = 1
    }

    /// <summary>
    /// Prefix of the tween id. The object's name is appended, so buttons with the same name share
    /// one id.
    /// </summary>
    private const string TWEEN_KEY = "BUTTON_TWEEN_";
    public JellyButtonTween.TWEEN_MODE mode = JellyButtonTween.TWEEN_MODE.FENCY;
    [UnityEngine.SerializeField]
    private bool useOnReleaseInsteadOfOnUp;

    public bool UseOnReleaseInsteadOfOnUp {
        get { return useOnReleaseInsteadOfOnUp; }
    }

    public float onDownScale = 0.9f;
    public float tweenDuration = 1.3f;
    /// <summary>
    /// True from a tween's start until OnCompleteTween, which tells TweenButton to complete the old
    /// tween first.
    /// </summary>
    private bool isInternalTweenInProgress;
    public UnityEngine.Transform target;
    private UnityEngine.Vector3 targetUpScale;
    /// <summary>
    /// Starts true, so a release with no press before it does nothing.
    /// </summary>
    private bool isTweeningUp = true;
    private tk2dBaseSprite targetSprite;

    /// <summary>
    /// Captures the resting scale before any tween changes it. In CHILD mode, target must already
    /// be assigned.
    /// </summary>
    private void Awake() {
        this.InitData();
    }

    private void OnEnable() {
        if (null != this.uiItem) {
            this.uiItem.OnDown += this.ButtonDown;
            if (this.useOnReleaseInsteadOfOnUp) {
                this.uiItem.OnRelease += this.ButtonUp;
            } else {
                this.uiItem.OnUp += this.ButtonUp;
            }
        }

        this.isInternalTweenInProgress = false;
        this.SetUpScale();
    }

    private void OnDisable() {
        if (null != this.uiItem) {
            this.uiItem.OnDown -= this.ButtonDown;
            if (this.useOnReleaseInsteadOfOnUp) {
                this.uiItem.OnRelease -= this.ButtonUp;
            } else {
                this.uiItem.OnUp -= this.ButtonUp;
            }
        }
    }

    private void ButtonDown() {
        if (this.tweenDuration <= 0.0f) {
            this.SetDownScale();
        } else {
            this.SetUpScale();
            // Snapping to rest first makes every press shrink from full size.
            this.TweenButton(false);
            this.isInternalTweenInProgress = true;
        }
    }

    private void ButtonUp() {
        if (this.tweenDuration <= 0.0f) {
            this.SetUpScale();
        } else {
            this.TweenButton(true);
            this.isInternalTweenInProgress = true;
        }
    }

    private void TweenButton(bool isForUp) {
        // Ignores repeat requests in the same direction, such as two releases in a row.
        if (this.isTweeningUp == isForUp) {
            return;
        }

        if (this.isInternalTweenInProgress) {
            Holoville.HOTween.HOTween.Complete(TWEEN_KEY + this.gameObject.name);
        }

        this.isTweeningUp = isForUp;


        UnityEngine.Vector3 targetScale = UnityEngine.Vector3.zero;
        // For example, a rest scale of (1,1,1) with onDownScale 0.9 gives (0.9,0.9,0.9) on press.
        targetScale = isForUp ? this.targetUpScale : this.targetUpScale * this.onDownScale;

        Holoville.HOTween.TweenParms tweenParms = new Holoville.HOTween.TweenParms()
            .Id(TWEEN_KEY + this.gameObject.name)
            .Ease(Holoville.HOTween.EaseType.EaseOutElastic, 1.2f, 0.15f)
            .OnComplete(this.OnCompleteTween);

        switch (this.mode) {
            case TWEEN_MODE.FENCY:
                tweenParms.Prop("scale", targetScale);
                Holoville.HOTween.HOTween.To(targetSprite, this.tweenDuration, tweenParms);
                break;
            case TWEEN_MODE.CHILD:
                tweenParms.Prop("localScale", targetScale);
                Holoville.HOTween.HOTween.To(this.target, this.tweenDuration, tweenParms);
                break;
        }
    }

    private void OnCompleteTween() {
        this.isInternalTweenInProgress = false;
    }

    /// <summary>
    /// OnEnable and OnDisable read this flag to choose between OnRelease and OnUp. Change it only
    /// while the component is disabled, so that subscribe and unsubscribe stay paired.
    /// </summary>
    public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) {
        this.useOnReleaseInsteadOfOnUp = state;
    }

    private void SetUpScale() {
        switch (this.mode) {
            case TWEEN_MODE.FENCY:
                this.targetSprite.scale = this.targetUpScale;
                break;
            case TWEEN_MODE.CHILD:
                this.target.localScale = this.targetUpScale;
                break;
        }
    }

    private void SetDownScale() {
        switch (this.mode) {
            case TWEEN_MODE.FENCY:
                this.targetSprite.scale = this.targetUpScale * this.onDownScale;
                break;
            case TWEEN_MODE.CHILD:
                this.target.localScale = this.targetUpScale * this.onDownScale;
                break;
        }
    }

    private void InitData() {
        switch (this.mode) {
            case TWEEN_MODE.FENCY:
                this.targetSprite = this.transform.GetComponent<tk2dBaseSprite>();
                this.targetUpScale = this.targetSprite.scale;
                break;
            case TWEEN_MODE.CHILD:
                this.targetUpScale = this.target.localScale;
                break;
        }
    }
}
