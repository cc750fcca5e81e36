/*
 * Draws a jittering line from this object to target, redraws it every interval seconds and
 * destroys the object after lifeTime.
 */
using UnityEngine;
using System.Collections;

public class LightingBolt : MonoBehaviour {
	public Transform target;
	public LineRenderer line;
	public float interval;
	public float lifeTime;
	public int segNum;
	public float lineWidth;
	
	// Use this for initialization
	void Start () {
		// Returning here also skips the Destroy below, so the object stays.
		if(null == target || null == line)
		{
			return;
		}
		
		if(lineWidth <= 0)
		{
			lineWidth = 0.02f;
		}
		line.SetWidth(lineWidth, lineWidth);
		line.SetColors(Color.white, Color.white);
		// Point 0 is this object, point segNum is the target, and the points between are jittered.
		line.numPositions = segNum + 1;
		StartCoroutine(doLightingTask());
		Destroy(gameObject, lifeTime);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	IEnumerator doLightingTask()
	{
		Vector3 direction = target.position-transform.position;
		float segLength = direction.magnitude/segNum;
		
		direction.Normalize();
		transform.forward = direction;
		
		
		//更新线的位置
		while(true)
		{
			line.SetPosition(0, transform.position);
			for(int i = 1;i < segNum;i++)
			{
				Vector3 pos = transform.position+direction*segLength*i;	
				// Offsets of up to 0.1 along up and right lie across the bolt, since forward was
				// set to its direction.
				pos += transform.up*Random.Range(-0.1f, 0.1f);
				pos += transform.right*Random.Range(-0.1f, 0.1f);
				line.SetPosition(i, pos);
			}	
			line.SetPosition(segNum, target.position);
			
			yield return new WaitForSeconds(interval);
		}
	}
}
