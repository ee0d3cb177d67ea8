/*
 * While the player's edge collider is inside the trigger, the child Vortex particle effect runs
 * with an open sound at 0.4 volume. When the player leaves, a close sound plays and the vortex
 * stops.
 */
using UnityEngine;

public class Script_DoorPortal : MonoBehaviour
{
    private ParticleSystem vortex;

    private AudioSource audio;
    private AudioClip activatedSound;
    private AudioClip deactivatedSound;

    // Use this for initialization
    void Start()
    {

        audio = GetComponent<AudioSource>();
        activatedSound = Resources.Load<AudioClip>("Audio/Object/Door/Open");
        deactivatedSound = Resources.Load<AudioClip>("Audio/Object/Door/Close");
        vortex = transform.Find("Vortex").GetComponent<ParticleSystem>();
    }

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            audio.PlayOneShot(activatedSound, 0.4f);
            // Restarting the simulation at time 0 makes the vortex start fresh on each entry
            // instead of resuming.
            vortex.Simulate(0.0f, true, true);
            vortex.Play(true);
        }
    }

    private void OnTriggerExit2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D)
        {
            audio.PlayOneShot(deactivatedSound, 0.4f);
            vortex.Stop(true);
        }
    }
}
