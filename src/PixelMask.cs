/*
 * Animates a UIPanel's texture-mask clipping through six pixel-mask frames loaded from Resources.
 * OnEnable loads the frames and starts the forward or backward coroutine, depending on forward.
 * Forward holds frame 0, plays a sound, steps to frame 5 and turns clipping off; backward plays
 * the sound, steps from frame 5 to frame 0 and leaves clipping on. Both sequences end by
 * destroying this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PixelMask : MonoBehaviour
{
    UIPanel panel;
    Texture2D mask0;
    Texture2D mask1;
    Texture2D mask2;
    Texture2D mask3;
    Texture2D mask4;
    Texture2D mask5;
    /// <summary>
    /// Delay between frame swaps, in seconds; it is set in OnEnable.
    /// </summary>
    float animationSpeed;

    /// <summary>
    /// This is read only in OnEnable, so it must be set before the component is enabled.
    /// </summary>
    public bool forward = true;

    void OnEnable()
    {
        panel = transform.GetComponent<UIPanel>();
        mask0 = Resources.Load("2D/Images/PixelMask0") as Texture2D;
        mask1 = Resources.Load("2D/Images/PixelMask1") as Texture2D;
        mask2 = Resources.Load("2D/Images/PixelMask2") as Texture2D;
        mask3 = Resources.Load("2D/Images/PixelMask3") as Texture2D;
        mask4 = Resources.Load("2D/Images/PixelMask4") as Texture2D;
        mask5 = Resources.Load("2D/Images/PixelMask5") as Texture2D;
        animationSpeed = 0.025f;

        if (forward)
        {
            StartCoroutine("PixelMaskSequenceForward");
        }
        else
        {
			StartCoroutine("PixelMaskSequenceBackward");
		}
    }

    IEnumerator PixelMaskSequenceForward()
    {
		panel.clipping = UIDrawCall.Clipping.TextureMask;
		panel.SetAnchor(Scripts.interfaceScript.gameObject);
		panel.clipTexture = mask0;
        // Forward takes about 0.6 s in total: a 0.5 s hold plus four 0.025 s steps.
        yield return new WaitForSeconds(0.5f);
        Scripts.audioManager.PlaySFX("Interface/Next", 0.5f);
        panel.clipTexture = mask1;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask2;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask3;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask4;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask5;
        // Clipping is turned off after the final frame, so the panel draws without a mask from
        // then on.
        panel.clipping = UIDrawCall.Clipping.None;
        // This removes only the component; the panel and its GameObject stay.
        Destroy(this);
    }

    IEnumerator PixelMaskSequenceBackward()
    {
        Scripts.audioManager.PlaySFX("Interface/Next", 0.5f);
        panel.clipping = UIDrawCall.Clipping.TextureMask;
        panel.clipTexture = mask5;
        // Backward takes about 0.125 s in total: five 0.025 s steps.
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask4;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask3;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask2;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask1;
        yield return new WaitForSeconds(animationSpeed);
        panel.clipTexture = mask0;
        Destroy(this);
    }
}
