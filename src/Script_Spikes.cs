/*
 * Cycles spikes up and down forever once activateSpikes is called. spikesUp and spikesDown start
 * each other after waiting delay seconds, and Update enables the damage collider only when the up
 * animation is 90% done.
 */
using UnityEngine;
using System.Collections;

public class Script_Spikes : MonoBehaviour {

	[SerializeField] private Animator animator;
    [SerializeField] private BoxCollider2D boxCollider;

	private bool animatingUp;

	private float delay;

	private AudioSource audio;
	private AudioClip activatedSound;

	// Use this for initialization
	void Start () 
	{
		audio = GetComponent<AudioSource> ();
		activatedSound = Resources.Load<AudioClip> ("Audio/Object/Spike/SpikeUp");
        boxCollider.enabled = false;
		delay = 0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (animatingUp)
		{
			if (animator.GetCurrentAnimatorStateInfo (0).IsName ("Spike_Up")) {
				if (animator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 0.9f && !animator.IsInTransition (0)) {
					boxCollider.enabled = true;
				}
			}
		}		
	}

	public void activateSpikes() {
		StartCoroutine ("spikesUp");
		// spikesUp has already created its first wait with delay 0, so the first rise is immediate
		// and later phases wait 1.8 seconds.
		delay = 1.8f;
	}

	IEnumerator spikesDown() 
	{
		yield return new WaitForSeconds (delay);
		animator.SetTrigger("Down");
		animatingUp = false;
        boxCollider.enabled = false;
		StartCoroutine ("spikesUp");
	}

	IEnumerator spikesUp() 
	{
		yield return new WaitForSeconds (delay);
		animator.SetTrigger("Up");

		// The sound plays only if the spike sprite is visible to some camera.
		if (transform.Find ("SpikeObject").GetComponent<SpriteRenderer>().isVisible) {
			audio.PlayOneShot (activatedSound, 0.8f);
		}

		animatingUp = true;
        boxCollider.enabled = false;
		GetComponentInChildren<ParticleSystem> ().Simulate (0, false, true);
		GetComponentInChildren<ParticleSystem> ().Play ();
		StartCoroutine ("spikesDown");
	}
}
