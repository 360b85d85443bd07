/*
 * Publishes this MonoBehaviour through a static Instance field set in Awake.
 */
using UnityEngine;

public class CoroutineManager : MonoBehaviour {

    public static CoroutineManager Instance;

    void Awake()
    {
        Instance = this;
    }
}
