using UnityEngine;
using System.Collections;

/// <summary>
/// The board over the character: a "+N" label for healing and coins, and the combo emotion, each
/// shown for a moment.
/// </summary>
public class NameBoard : MonoBehaviour {
	public UILabel numLabel;
	public GameObject emotion;

	Coroutine numTask;
	Coroutine emotionTask;

	void Awake () {
		numLabel.gameObject.SetActive(false);
		emotion.SetActive(false);
	}

	public void showHeal (int val) {
		showNumber(val);
	}

	public void showCoin (int val) {
		showNumber(val);
	}

	public void showEmotion () {
		if (emotionTask != null) {
			StopCoroutine(emotionTask);
		}
		emotionTask = StartCoroutine(doShowTask(emotion, 2f));
	}

	void showNumber (int val) {
		numLabel.text = string.Format("+{0}", val);
		if (numTask != null) {
			StopCoroutine(numTask);
		}
		numTask = StartCoroutine(doShowTask(numLabel.gameObject, 1f));
	}

	IEnumerator doShowTask (GameObject go, float duration) {
		go.SetActive(true);
		yield return new WaitForSeconds(duration);
		go.SetActive(false);
	}
}
