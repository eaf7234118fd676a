/*
 * Fades a frost sprite in and then restarts its particles: after startDelay the sprite goes from
 * clear to white in 0.3 seconds, and after destroyDelay more it is hidden.
 */
using UnityEngine;
using Holoville.HOTween;

public class FrostBlock : MonoBehaviour
{
	public SpriteRenderer sprite;
	public ParticleSystem[] particles;

	public void ShowEffect(float startDelay, float destroyDelay = 0f)
	{
		sprite.gameObject.SetActive(true);
		sprite.color = new Color(1, 1, 1, 0);
		Sequence seq = new Sequence(new SequenceParms().OnComplete( () => {
			sprite.gameObject.SetActive(false);

			for (int i = 0, iMax = particles.Length; i < iMax; ++i) {
				// Stop before Play restarts a system that is still running.
				particles[i].Stop();
				particles[i].Play();
			}
		} ));

		seq.AppendInterval(startDelay);
		seq.Append( HOTween.To(sprite, 0.3f, "color", Color.white) );
		
		seq.AppendInterval(destroyDelay);

		seq.Play();
	}
}
