using UnityEngine;

/// <summary>
/// A list that snaps one item to its centre. The items are the children of container, a UIGrid
/// with a UICenterOnChild beside it; onCenterBegin hears of each item that comes to the centre.
/// </summary>
public class MyScrollView : MonoBehaviour {
	public delegate void OnCenterBegin (GameObject centeredObject);

	public UIGrid container;
	public OnCenterBegin onCenterBegin;

	/// <summary>
	/// Lays the items out and centres the first active one. An item may centre itself later
	/// through the same UICenterOnChild (StageItem, SkinItem), which also reaches onCenterBegin.
	/// </summary>
	public void reposition () {
		container.Reposition();

		UICenterOnChild center = container.GetComponent<UICenterOnChild>();
		center.onCenter = didCenter;
		for (int i = 0; i < container.transform.childCount; i++) {
			Transform child = container.transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				center.CenterOn(child);
				break;
			}
		}
	}

	void didCenter (GameObject centeredObject) {
		if (onCenterBegin != null && centeredObject != null) {
			onCenterBegin(centeredObject);
		}
	}
}
