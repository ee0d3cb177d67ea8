/*
 * Activates fireObject when the player's EdgeCollider2D enters. The Unity object check skips this
 * once fireObject is unassigned or destroyed.
 */
using UnityEngine;

public class Script_FireBlockTrigger : MonoBehaviour
{
    public GameObject fireObject;
    void OnTriggerEnter2D(Collider2D hit)
    {
        if (fireObject)
        {
            if (hit.tag == "Player" && hit is EdgeCollider2D && !fireObject.activeSelf)
            {
                fireObject.SetActive(true);
            }
        }
    }
}
