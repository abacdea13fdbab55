// Stand-in for the PigeonCoopToolkit trail renderers: draws nothing, keeps whether the trail emits.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class TrailRenderer_Base : MonoBehaviour
	{
		public bool Emit;
	}
}
