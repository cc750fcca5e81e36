/*
 * Lets a held button make the character run from a 10-second pool. The pool drains while the
 * button is pressed and refills at the same rate while it is released.
 */
using UnityEngine;

public class RunTap : MonoBehaviour
{
	public UISprite runningSp;
	//10秒内，可以持续奔跑
	public float totalTime;
	public float leftTime;
	public bool isPress;
	[SerializeField]
	bool isEnable;

	// Use this for initialization
	void Start ()
	{
		totalTime = 10f;
		leftTime = totalTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isEnable)
		{
			return;
		}

		Character player = MainSceneController.current.character;
		if (isPress)
		{
			//直至松开
			if (leftTime > 0)
			{
				leftTime -= Time.deltaTime;
			}

			// Once the pool reaches zero, running stops even though the button is still held,
			// until it is released and the pool refills.
			if (leftTime > 0)
			{
				player.setRunning(true);
			}
			else
			{
				player.setRunning(false);
			}
		}
		else
		{
			if (leftTime < totalTime)
			{
				leftTime += Time.deltaTime;
			}

			player.setRunning(false);
		}
	}

	void OnPress(bool press)
	{
		isPress = press;
		runningSp.enabled = press;
	}

	public void setEnable(bool val)
	{
		isEnable = val;
		if (!val)
		{
			OnPress(false);
		}
	}
}
