using UnityEngine;

/// <summary>
/// A slot that shows a prop's icon (sprite named after the propId) and how many are owned.
/// </summary>
public class PropItem : MonoBehaviour {
	public PropInfo propInfo;
	public UISprite propIcon;
	public UILabel cntLabel;

	protected virtual void Awake () {
	}

	protected virtual void Update () {
	}

	public virtual void refresh () {
		propIcon.spriteName = propInfo.propId.ToString();
		cntLabel.text = propInfo.cnt.ToString();
	}
}
