/*
 * Slides the object along the forward direction it had at start, covering maxOffset units over
 * timeToEndPosition seconds with a sine ease-out, then holds it at the end point; it does not
 * check pause and never removes itself.
 */
using UnityEngine;
using UnityEngine.Networking;
using Rewired;

public class BlastScript : MonoBehaviour
{

    private float timer;
    public float timeToEndPosition = 0.2f;
    public float maxOffset = 10;

    private Vector3 sourcePosition;
    public Vector3 direction = Vector3.up;

    private void Start()
    {

        direction = gameObject.transform.forward;
        sourcePosition = gameObject.transform.position;

    }

    private void Update()
    {

        timer = Mathf.Min(timeToEndPosition, timer + Time.deltaTime);
        float perc = timer / timeToEndPosition;

        perc = Mathf.Sin(perc * Mathf.PI * 0.5f);

        gameObject.transform.position = sourcePosition + direction * (maxOffset * perc);

    }
}
