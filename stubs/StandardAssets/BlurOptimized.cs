// Stand-in for Unity Standard Assets' BlurOptimized image effect (package not included): nothing is drawn, so the
// effect is a component to switch on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : MonoBehaviour
	{
	}
}
