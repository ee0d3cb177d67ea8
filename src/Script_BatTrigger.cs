/*
 * Plays the bats particle system from its start when the player's EdgeCollider2D enters, unless it
 * is already playing.
 */
using UnityEngine;

public class Script_BatTrigger : MonoBehaviour
{
    [SerializeField]
    ParticleSystem bats;

    void OnTriggerEnter2D(Collider2D hit)
    {
        if (hit.tag == "Player" && hit is EdgeCollider2D && !bats.isPlaying)
        {
            bats.Simulate(0f, false, true);
            bats.Play(false);
        }
    }
}
