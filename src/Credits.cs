/*
 * Scrolls a credits list by moving its own local y between zero and a limit taken from the last
 * child's bottom edge. While scroll is set, holding the down or up arrow scrolls by hand, and
 * otherwise the list scrolls on its own. Once the offset reaches the limit, it asks CreditsPanel
 * to show the ending on every frame from then on.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public float offSet;
    public float maxOffset;
    public float minOffset;
    private Vector3 offSetVector3;
    public float spawnX;
    public float spawnY;
    public bool scroll;
    public bool manualScrollAllowed;
    public float manualScrollSpeed = 200f;
    public float autoScrollSpeed = 50f;
    public float ySpacing = 32f;

    public Credits()
    {
    }
    
    private void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        manualScrollAllowed = false;
        minOffset = 0f;
        offSet = minOffset;
        offSetVector3 = Vector3.zero;

        UpdatePosition();

        // Get last bottom of the children credits
        maxOffset  = -1f * GetBottom(transform.GetChild(transform.childCount - 1).gameObject) + 360; //Example credits panel is 720 height and text is aligned at half panel height -> 360
    }

    private void Update()
    {
        if (scroll)
        {
            if (!ManualScroll())
            {
                AutoScroll();
            }

            UpdatePosition();
        }
		
		if (offSet >= maxOffset)
		{
			Scripts.interfaceScript.creditsPanel.GetComponent<CreditsPanel>().ShowEnd();
		}
    }
	
	private float GetBottom(GameObject go)
	{
        UILabel label = go.GetComponent<UILabel>();
        if (label != null)
        {
            // drawingDimensions.y is taken as the offset of the bottom edge; a child with neither
            // a label nor a sprite counts as bottom 0.
            return go.transform.localPosition.y + label.drawingDimensions.y - ySpacing;
        }

        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null)
        {
            return go.transform.localPosition.y + sprite.drawingDimensions.y - ySpacing;
        }

        return 0f;
	}

    private bool ManualScroll()
    {
        if (Input.GetKey(KeyCode.DownArrow))
        {
            offSet = Mathf.Min(maxOffset, offSet + manualScrollSpeed * Time.deltaTime);
            return true;
        }

        if (Input.GetKey(KeyCode.UpArrow))
        {
            offSet = Mathf.Max(offSet - manualScrollSpeed * Time.deltaTime, minOffset);
            return true;
        }

        return false;
    }

    private void AutoScroll()
    {
        // At the default 50 units per second, a limit of 2412 is reached in about 48 seconds.
        offSet = Mathf.Min(maxOffset, offSet + autoScrollSpeed * Time.deltaTime);
    }

    private void UpdatePosition()
    {
        offSetVector3.y = offSet;
        transform.localPosition = offSetVector3;
    }
}
