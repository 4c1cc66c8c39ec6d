/*
 * Blinks a UI element by hiding and showing its label, its sprite or its widget alpha, for a set
 * number of cycles or practically forever, and can deactivate the object afterwards. The coroutine
 * is started by name on each enable so that OnDisable can stop it by the same name.
 */
using UnityEngine;
using System.Collections;

public class Blink : MonoBehaviour
{
    public bool deactivateWhenDone;
    public float onTime = 0.5f;
    public float offTime = 0.75f;
    public int times = -1;
    public UIWidget widget;
    public UILabel label;
    public UISprite sprite;
	
    public Blink()
    {
    }
    
    private void Awake()
	{
        widget = transform.GetComponent<UIWidget>();
		label = transform.GetComponent<UILabel>();
		sprite = transform.GetComponent<UISprite>();
	}
	
    private void OnEnable()
    {
        StartCoroutine("BlinkSequence");
    }

    private IEnumerator BlinkSequence()
    {
        // A zero or negative count is written back as 999999, so later enables keep that count;
        // with the default timings one cycle takes 0.5 + 0.75 = 1.25 seconds.
        if (times <= 0)
        {
            times = 999999;
        }
        int value = 0;
        while (value < times)
        {
			yield return new WaitForSeconds(onTime);
			// Widget alpha is used only when there is no sprite; a sprite is hidden by disabling
			// it.
			if (widget != null && sprite == null)
            {
                widget.alpha = 0f;
            }
			if (label != null)
			{
				label.enabled = false;
			}
			if (sprite != null)
			{
				sprite.enabled = false;
			}
			yield return new WaitForSeconds(offTime);
			if (widget != null && sprite == null)
            {
                widget.alpha = 1f;
            }
			if (label != null)
			{
				label.enabled = true;
			}
			if (sprite != null)
			{
				sprite.enabled = true;
			}
			value++;
        }
        if (deactivateWhenDone)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        StopCoroutine("BlinkSequence");
    }
}
