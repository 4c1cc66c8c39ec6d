/*
 * Copies a target object's position onto this object every frame; a null target at Initialize
 * destroys the component, and Update idles without one.
 */
using UnityEngine;

public class AmbientParticles : MonoBehaviour
{
    private GameObject target;

    public void Initialize(GameObject aTarget)
    {
        if (aTarget == null)
        {
            Destroy(this);
        }
        target = aTarget;
    }

    private void Update()
    {
        if (target == null)
        {
            return;
        }

        gameObject.transform.position = target.transform.position;
    }
}
