/*
 * Destroys its game object after KillTime seconds, or after a random longer time when Randomize is
 * on.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ViralExplosionChunk : MonoBehaviour
{
    public bool Randomize = true;
    public float KillTime = 1;
    public float Mass = 100;

    public void Start()
    {
    StartCoroutine(Kill());
    }

    public virtual IEnumerator Kill()
    {
        if (Randomize)
        {
            // The float overload of Range returns a value from KillTime up to five times KillTime,
            // so 1 becomes anywhere from 1 to 5 seconds.
            KillTime = UnityEngine.Random.Range(KillTime, KillTime * 5);
        }
    yield return new WaitForSeconds(KillTime);
    Destroy(gameObject);
    }

    public virtual void Main()
    {}
}
