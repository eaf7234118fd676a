/*
 * Pooled ghost that grows and fades in, holds, then shrinks and fades out while its tk2d animation
 * plays.
 */
using UnityEngine;
using Holoville.HOTween;

public class GhostEffect : BMRecycler
{
    public tk2dSprite sprite;
    tk2dSpriteAnimator animator;

    void Awake()
    {
        // The animator is looked up on the sprite's GameObject, so it must sit there.
        animator = sprite.GetComponent<tk2dSpriteAnimator>();
    }

    /// <summary>
    /// Clears alpha and scale before reuse so Play starts its fade-in from transparent.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        sprite.color = new Color(1, 1, 1, 0);
        transform.localScale = Vector3.one;
    }

    public void Play()
    {
        animator.Play();


        Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
            animator.StopAndResetFrame();
        }));

        // Timeline: 0 to 0.5 s scale to 2 and fade in, hold until 2.0 s, then shrink to 0.01 and
        // fade out by 2.2 s, when the animator is stopped and reset.
        TweenParms parms = new TweenParms().Prop("localScale", 2f).Ease(EaseType.EaseInOutCubic);
        seq.Append(HOTween.To(transform, 0.5f, parms));
        seq.Insert(0, HOTween.To(sprite, 0.5f, "color", Color.white));

        seq.AppendInterval(1.5f);
        
        parms = new TweenParms().Prop("localScale", new Vector3(0.01f, 0.01f, 0.01f)).Ease(EaseType.EaseInOutCubic);
        seq.Append(HOTween.To(transform, 0.2f, parms));
        seq.Insert(2, HOTween.To(sprite, 0.2f, "color", new Color(1, 1, 1, 0)));

        seq.Play();
    }
}
