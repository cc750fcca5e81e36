// Stand-in for the fog-of-war asset (namespace FoW): plain components that keep their settings.
using UnityEngine;

namespace FoW
{
	public class FogOfWar : MonoBehaviour
	{
	}

	public class FogOfWarUnit : MonoBehaviour
	{
		public float radius = 5f;
		public float angle = 180f;
		public Vector2 offset;
	}
}
