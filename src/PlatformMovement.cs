/*
 * Moves a platform back and forth along one axis, chosen by isHorizontal, between its starting
 * position and endPosX or endPosY. Start fixes both ends, and each FixedUpdate steps toward the
 * current target. The direction string flips between "First" (heading to the end) and "Second"
 * (heading back) when the exact end coordinate is reached.
 */
using UnityEngine;

public class PlatformMovement : MonoBehaviour
{

    private float startPosY;
    public float endPosY;
    private float startPosX;
    public float endPosX;

    private float targetPosY;
    private float targetPosX;
    public bool isHorizontal;
    string direction;

    // Use this for initialization
    void Start()
    {
        direction = "First";
        // The axis not in use keeps its start value as its target, so motion stays on one axis.
        if (isHorizontal)
        {
            startPosX = transform.position.x;
            targetPosX = endPosX;
            startPosY = transform.position.y;
            targetPosY = transform.position.y;
        }
        else
        {
            startPosY = transform.position.y;
            targetPosY = endPosY;
            startPosX = transform.position.x;
            targetPosX = transform.position.x;
        }
    }

    void FixedUpdate()
    {

        // Steps at most 2 units per second scaled by Time.deltaTime, which inside FixedUpdate is
        // the fixed timestep; MoveTowards lands exactly on the target, so the equality checks
        // below can succeed.
        transform.position = Vector3.MoveTowards(transform.position, new Vector3(targetPosX, targetPosY, transform.position.z), 2 * Time.deltaTime);
        if (direction == "First")
        {
            if (isHorizontal)
            {
                if (transform.position.x != endPosX)
                {
                    targetPosX = endPosX;
                }
                else
                {
                    direction = "Second";
                }
            }
            else
            {
                if (transform.position.y != endPosY)
                {
                    targetPosY = endPosY;
                }
                else
                {
                    direction = "Second";
                }
            }

        }
        else
        {
            if (isHorizontal)
            {
                if (transform.position.x != startPosX)
                {
                    targetPosX = startPosX;
                }
                else
                {
                    direction = "First";
                }
            }
            else
            {
                if (transform.position.y != startPosY)
                {
                    targetPosY = startPosY;
                }
                else
                {
                    direction = "First";
                }
            }
        }
    }
}
