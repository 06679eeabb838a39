// Stand-in for Unity Standard Assets' ScreenOverlay image effect: only the enabled flag the game sets;
// nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenOverlay : MonoBehaviour { }
}
