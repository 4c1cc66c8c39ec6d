/*
 * Deactivates its GameObject a set time after each enable instead of destroying it, so it can be
 * shown again and will hide itself again; a zero time becomes two seconds.
 */
using System.Collections;
using UnityEngine;

public class AutoHide : MonoBehaviour
{
    public float time;

    public AutoHide()
    {
    }
    
    private void Start()
    {
    }
    
    private void OnEnable()
    {
        if (time == 0)
        {
            time = 2f;
        }
        StartCoroutine(Wait());
    }
    
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
