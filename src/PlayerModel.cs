using UnityEngine;

/// <summary>
/// Marks the skin model shown in the menu.
/// </summary>
public class PlayerModel : MonoBehaviour {
	public int modelId;
	public int skinColor;
}
