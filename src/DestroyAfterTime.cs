/*
 * Destroys its own game object after destroyAfterSeconds, polling a timer once per frame from
 * Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyAfterTime : MonoBehaviour
{
    public float destroyAfterSeconds;

    IEnumerator Start()
    {
        Timer t = new Timer(destroyAfterSeconds);
        while (t)
            yield return null;

        Hierarchy.SafeDestroy(gameObject);
    }
}
