/*
 * Launches the bullet with a 3.5 impulse along its local right, and destroys it once no camera
 * renders it.
 */
using UnityEngine;

public class Script_FireBullet : MonoBehaviour {
    // Use this for initialization
    void Start () {
        transform.GetComponent<Rigidbody2D>().AddForce(transform.right * 3.5f, ForceMode2D.Impulse);
    }

    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
