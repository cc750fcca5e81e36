using UnityEngine;

public class UIEdgeOfScreen : MonoBehaviour {
	public string iconName;

	private EdgeIndicator indicator;
	private float uiHeight;
	private float uiWidth;
	private Vector3 dir;
	private Vector3 uiPos;

	// Use this for initialization
	void Start () {
		// Creates an arrow marker that points toward this object while it is off screen.
		indicator = CommonUI.createUI<EdgeIndicator>(null, null);
		indicator.gameObject.name = string.Format("EdgeIndicator_{0}", gameObject.name);
		indicator.icon.spriteName = iconName;
		indicator.gameObject.SetActive(false);

		uiHeight = UIRoot.list[0].activeHeight;
		uiWidth = uiHeight * UICamera.mainCamera.aspect;
		// The half-extent is shrunk by a full icon size on each axis so the marker stays inside
		// the screen.
		uiHeight -= indicator.icon.height * 2;
		uiWidth -= indicator.icon.width * 2;
	}

	// Update is called once per frame
	void Update () {
		dir = Camera.main.WorldToViewportPoint(transform.position);

		// A negative z means the object is behind the camera, where the viewport x and y come out
		// mirrored through the centre.
		if (dir.x < 0f || dir.x > 1f || dir.y < 0f || dir.y > 1f || dir.z < 0f) {
			showIndicator();

			dir.x -= 0.5f;
			dir.y -= 0.5f;
			if (dir.z < 0f) dir *= -1f;
			dir.z = 0;
			// Scales the offset from the centre so its larger axis becomes ±1, which puts the
			// marker on the rectangle's edge. For example (1.5, 0.75) becomes (1, 0.5).
			dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
			uiPos.x = dir.x * uiWidth * 0.5f;
			uiPos.y = dir.y * uiHeight * 0.5f;
			uiPos.z = 0f;
			
			indicator.transform.localPosition = uiPos;
			
			indicator.dirArrow.transform.up = uiPos;
		}
		else
		{
			hideIndicator();
		}
	}

	protected void OnDisable()
	{
		hideIndicator();
	}

	protected void OnDestroy()
	{
		if (null != indicator)
		{
			GameObject.Destroy(indicator.gameObject);
		}
	}

	private void showIndicator()
	{
		if (null != indicator)
		{
			indicator.gameObject.SetActive(true);
		}
	}
	
	private void hideIndicator()
	{
		if (null != indicator)
		{
			indicator.gameObject.SetActive(false);
		}
	}
}
