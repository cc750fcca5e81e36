/*
 * Marks one challenge of a stage as done when its completed level is at least the selected level,
 * and optionally shows that completed level.
 */
using UnityEngine;

public class ChallengeItem : MonoBehaviour {

	public kChallengeId challengeId;
	public UISprite completeSp;

	[Header("Optional")]
	public UILabel levelLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void refresh(StageInfo stage, int selectedLv)
	{
		var chInfo = stage.getChallengeInfo ((int)challengeId);
		var completeLv = chInfo.completeLv;
		// For example, a completeLv of 3 shows the tick for selected levels 1 to 3 but hides it at
		// level 4.
		completeSp.enabled = (completeLv >= selectedLv);
		if (levelLabel != null) {
			levelLabel.text = completeLv.ToString ();
		}
	}
}
