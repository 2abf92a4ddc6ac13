using UnityEngine;
using System.Collections;

public class ParticlePool : MonoBehaviour
{
    public ParticleSystem[] sparks;

    public ParticleSystem victory;

    private int busySparks, nextSpark;

    private void Start()
    {
        busySparks = 0;
    }

    public void ActivateSpark(Vector3 worldPosition)
    {
        // When every spark is busy the request is dropped rather than reusing one still playing.
        if(busySparks < sparks.Length)
        {
            // Sparks are taken in turn, and each is busy for the same time, so the next in turn is
            // the one freed longest ago.
            sparks[nextSpark].transform.position = worldPosition;
            sparks[nextSpark].Play();
            nextSpark = (nextSpark + 1) % sparks.Length;
            busySparks++;
            StartCoroutine(DeactivateSpark());
        }
    }

    public void Victory()
    {
        victory.Play();
    }

    IEnumerator DeactivateSpark()
    {
        yield return new WaitForSeconds(0.1f);
        busySparks--;
        // Clamped at zero so the counter can never index below the array.
        if (busySparks < 0)
            busySparks = 0;
    }
}
