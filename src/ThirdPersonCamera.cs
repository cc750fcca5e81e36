/*
 * Follows the character each frame by sliding the camera while keeping its height and orientation,
 * then clamps its x and z to the optional bounds.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{
	public MoveLimit moveLimit;
	public ZoomLimit zoomLimit;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		Camera cam = GetComponent<Camera>();
		Character player = MainSceneController.current.character;
		Vector3 pos = cam.transform.position;
		// Utils.getPointOnLine_vp receives the camera's forward direction, the character's
		// position and the current camera height, so the height and viewing angle stay fixed.
		Vector3 target_pos = Utils.getPointOnLine_vp(cam.transform.forward, player.transform.position, pos.y);

		if (moveLimit.limitX)
			target_pos.x = Mathf.Clamp(target_pos.x, moveLimit.xMin, moveLimit.xMax);
		if (moveLimit.limitZ)
			target_pos.z = Mathf.Clamp(target_pos.z, moveLimit.zMin, moveLimit.zMax);
		cam.transform.position = target_pos;
	}

	[System.Serializable]
	public class MoveLimit
	{
		public bool limitX;
		public bool limitZ;
		public float xMin;
		public float xMax;
		public float zMin;
		public float zMax;
	}

	[System.Serializable]
	public class ZoomLimit
	{
		public bool limitY;
		public float yMin;
		public float yMax;
	}
}
