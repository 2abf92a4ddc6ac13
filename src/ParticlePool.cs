using UnityEngine;
using System.Collections;

public class ParticlePool : MonoBehaviour
{
    public ParticleSystem[] sparks;

    public ParticleSystem victory;

    private int busySparks;

    private void Start()
    {
        busySparks = 0;
    }

    public void ActivateSpark(Vector3 worldPosition)
    {
        // When every spark is busy the request is dropped rather than reusing one still playing.
        if(busySparks < sparks.Length)
        {
            // Sparks are taken from the front of the array by count, so the next call reuses the
            // slot freed most recently.
            sparks[busySparks].transform.position = worldPosition;
            sparks[busySparks].Play();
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
