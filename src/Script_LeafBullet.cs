using UnityEngine;

/// <summary>
/// Shot once with an impulse along its local right axis; its rotation sets the direction.
/// </summary>
public class Script_LeafBullet : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        transform.GetComponent<Rigidbody2D>().AddForce(transform.right * 3.5f, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Removed once off every camera so stray shots do not pile up.
    /// </summary>
    void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
