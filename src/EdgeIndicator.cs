using UnityEngine;

/// <summary>
/// The marker that UIEdgeOfScreen keeps on the screen edge: the target's icon and an arrow that
/// points towards it.
/// </summary>
public class EdgeIndicator : MonoBehaviour {
	public UISprite icon;
	public GameObject dirArrow;
}
