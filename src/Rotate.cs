/*
 * Spins the object about its z axis at speed degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Rotate : MonoBehaviour
{
    public float speed;

    void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}
