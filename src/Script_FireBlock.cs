/*
 * Makes a fire obstacle that goes out after taking 5 points of damage. Each hit plays a sizzle and
 * shows fireDamaged for one second, and every new hit restarts that timer. The lethal hit disables
 * both colliders, stops the fire particles and removes the parent object half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Script_FireBlock : MonoBehaviour {
    int healthPoint;

    [SerializeField]
    BoxCollider2D boxCollider;

    [SerializeField]
    BoxCollider2D damagerBoxCollider;

    [SerializeField]
    ParticleSystem fireBlockBody;

    [SerializeField]
    GameObject fireDamaged;

    AudioSource audio;
    AudioClip fireSound, sizzleSound;

    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
        fireSound = Resources.Load("Audio/Object/Torch/LightUp") as AudioClip;
        sizzleSound = Resources.Load("Audio/Object/Torch/Sizzle") as AudioClip;

        audio.PlayOneShot(fireSound, 0.8f);

        healthPoint = 5;
    }
	
	void triggerAttackedAnimation (int damage) {
        // Stopping the pending coroutine and turning fireDamaged off first restarts the 1 s
        // display from this hit, instead of letting an older hit's timer end it early.
        StopCoroutine("removeFireDamage");
        fireDamaged.SetActive(false);

        audio.PlayOneShot(sizzleSound, 0.1f);

        healthPoint -= damage;

        fireDamaged.SetActive(true);

        StartCoroutine("removeFireDamage");

        // Once health is spent, both colliders are disabled before the delayed removal.
        if (healthPoint <= 0)
        {
            boxCollider.enabled = false;
            damagerBoxCollider.enabled = false;

            StartCoroutine("removeFireBlock");
        }
    }

    IEnumerator removeFireDamage()
    {
        yield return new WaitForSeconds(1f);

        fireDamaged.SetActive(false);
    }

    IEnumerator removeFireBlock()
    {
        if (fireBlockBody.isPlaying)
        {
            fireBlockBody.Stop(true);
        }

        yield return new WaitForSeconds(0.5f);

        // Destroys the parent, so the whole fire block hierarchy is removed, not only this object.
        Destroy(transform.parent.gameObject);
    }
}
