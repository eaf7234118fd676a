/*
 * Plays a short tk2d animation on a child object and hides it again 0.3 seconds later; enabling or
 * disabling the component leaves it hidden and reset.
 */
using UnityEngine;
using Holoville.HOTween;

public class Glazer : MonoBehaviour
{
    public GameObject animation;
	public tk2dSpriteAnimator animator;

    void OnEnable()
    {
        SetActive(false);
		animator.StopAndResetFrame();
    }

    void OnDisable()
    {
		SetActive(false);
		animator.StopAndResetFrame();
    }

    public void PlayAnimation()
    {
		SetActive(true);
		animator.Play();
        
		// The sequence holds only an interval, so it serves as a 0.3 second timer for this
		// callback.
		Sequence seq = new Sequence(new SequenceParms().OnComplete( () =>
        {
			animator.StopAndResetFrame();
            SetActive(false);
        }));

        seq.AppendInterval(0.3f);

        seq.Play();
    }

    void SetActive(bool isActive)
    {
        animation.SetActive(isActive);
    }
}
