/*
 * Destroys its GameObject a set number of seconds after Start; a time of zero means the default of
 * two seconds.
 */
using UnityEngine;

public class AutoDestruct : MonoBehaviour
{
    public float time;

    public AutoDestruct()
    {
    }
    
    private void Awake()
    {
    }
    
    private void Start()
    {
        if (time == 0)
        {
            time = 2f;
        }
        Destroy(gameObject, time);
    }
}
