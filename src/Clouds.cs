/*
 * Drifts a cloud left at a random speed of 0.1 to 0.5 units per second, picked on each enable.
 * When its x drops below -20 it wraps back to x 20 and keeps its height.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
    private Transform myTransform;
    private float ranSpd;

    void OnEnable()
    {
        myTransform = GetComponent<Transform>();
        ranSpd = Random.Range(0.1f, 0.5f);
    }

    void FixedUpdate()
    {
        myTransform.Translate(new Vector3(-ranSpd * Time.deltaTime, 0, 0), Space.Self);
        if (myTransform.position.x < -20)
        {
            myTransform.position = new Vector2(20, myTransform.position.y);
        }
    }
}
