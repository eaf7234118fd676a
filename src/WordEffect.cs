/*
 * Pooled popup that shows one combo word or the bonus lollipop group, plays its sound, animates it
 * with a HOTween sequence and returns itself to BMPool when the sequence completes. Reset restores
 * the colour and position that the exit tweens change, so a reused instance starts visible at the
 * origin.
 */
using Holoville.HOTween.Core;
using UnityEngine;
using Holoville.HOTween;

public class WordEffect : BMRecycler
{
    public tk2dSprite image;
    public GameObject lollipop;
    public GameObject[] lollipopObj;
    public tk2dSprite[] lollipopSprites;
    
    private WORD_TYPE wordType;
    private Sequence seq;
    
    /// <summary>
    /// Indexed by the integer value of WORD_TYPE for both the sound name and the sprite name, so
    /// its order must match that enum.
    /// </summary>
    static readonly string[] WORDS = new string[] {"good", "great", "fantastic", "perfect", "awesome", "crazy", "shuffling", "bonustime"};
    
    // @override
    public override void Reset ()
    {
        base.Reset();
        transform.localPosition = Vector3.zero;
        
        // The fade tweens leave every sprite fully transparent, so a reused instance would stay
        // invisible without this.
        for (int i = 0, count = lollipopSprites.Length; i < count; i++) {
            lollipopSprites[i].color = Color.white;
        }
        
        image.color = Color.white;
    }
    
    /// <summary>
    /// Kills a running sequence when the object is disabled, so it cannot keep tweening or later
    /// call Abandon on an instance that has already been reused.
    /// </summary>
    void OnDisable()
    {
        if (seq != null)
        {
            seq.Kill();
            seq = null;
        }
    }

    public void ShowWord(WORD_TYPE _wordType)
    {
        lollipop.SetActive(false);
        image.gameObject.SetActive(false);

        wordType = _wordType;
        
        // SHUFFLE and BONUS have their own sounds, and BONUS uses the lollipop group instead of
        // the word image.
        if (wordType == WORD_TYPE.SHUFFLE) {
            BMSoundHelper.Play("change_block");
            ShowEffect();
        } 
        else if (wordType == WORD_TYPE.BONUS) {
            BMSoundHelper.Play("bonus_time");
            ShowEffectLollipop();
        }
        else {
            BMSoundHelper.Play("compose_" + WORDS[(int)wordType]);
            ShowEffect();
        }
    }
    
    private void ShowEffect()
    {
        image.gameObject.SetActive(true);
        image.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        image.spriteName = WORDS[(int)wordType];

        // Timeline: the scale bounces from 0.1 to 1.1 over 0.8 s. At 1.3 s the word fades to clear
        // and moves to y 4.5 within 0.1 s, so the sequence completes at 1.4 s and abandons the
        // object to the pool.
        seq = new Sequence(new SequenceParms().OnComplete(delegate ()
        {
            BMPool.Abandon(gameObject);
        }));
        
        var tweenParams = new TweenParms();
        tweenParams.Prop("localScale", Vector3.one * 1.1f);
        tweenParams.Ease(EaseType.EaseOutBounce);
        
        seq.Insert(0, HOTween.To(image.transform, 0.8f, tweenParams));
        
        tweenParams = new TweenParms();
        tweenParams.Prop("color", new Color(1,1,1,0));
        seq.Insert(1.3f, HOTween.To(image, 0.1f, tweenParams));
        
        tweenParams = new TweenParms();
        tweenParams.Prop("localPosition", new Vector3(0, 4.5f, 0));
        seq.Insert(1.3f, HOTween.To(transform, 0.1f, tweenParams));
        
        seq.Play();
    }
    
    private void ShowEffectLollipop()
    {
        lollipop.SetActive(true);
        
        for (int i = 0, count = lollipopObj.Length; i < count; i++)
        {
            lollipopObj[i].transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        }
        
        seq = new Sequence(new SequenceParms().OnComplete(delegate ()
        {
            BMPool.Abandon(gameObject);
        }));
        
        var tweenParams = new TweenParms();
        tweenParams.Prop("localScale", Vector3.one);
        tweenParams.Ease(EaseType.EaseOutBounce);
        
        // Pieces start 0.1 s apart (for example, three pieces at 0, 0.1 and 0.2 s) and share one
        // tween parameter set. The fade and rise begin at 1.6 s.
        for (int i = 0, count = lollipopObj.Length; i < count; i++)
        {
            seq.Insert(i * 0.1f, HOTween.To(lollipopObj[i].transform, 0.8f, tweenParams));
        }
        
        tweenParams = new TweenParms();
        tweenParams.Prop("color", new Color(1,1,1,0));
        for (int i = 0, count = lollipopSprites.Length; i < count; i++)
        {
            seq.Insert(1.6f, HOTween.To(lollipopSprites[i], 0.1f, tweenParams));
        }
        
        tweenParams = new TweenParms();
        tweenParams.Prop("localPosition", new Vector3(0, 4.5f, 0));
        seq.Insert(1.6f, HOTween.To(transform, 0.1f, tweenParams));
        
        seq.Play();
    }
}
