/*
 * Timed effect attached to a Player: Start names the object after buffName, drops an earlier buff
 * of the same name, registers in target.buffList and starts a coroutine. The coroutine adds frame
 * time each frame, heals a Character target every hotCycle seconds, and calls removeSelf once
 * elapsedTime reaches totalTime, which unregisters the buff and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Buff : MonoBehaviour {
	public string buffName;
	public float attackFast;
	public float reduceHurt;
	public float dodge;
	public int hotHeal;
	public float hotCycle;
	public float elapsedTime;
	public float totalTime;
	public bool pursue;
	public bool immortal;
	private IEnumerator _buffTask;
	public Player target;
	
	void Start () {
		if(Utils.isValidString(buffName))
		{
			gameObject.name = buffName;
		}
		
		// Runs before the Add, so the search cannot find this buff itself.
		removeSameBuff();
		target.buffList.Add(this);
		_buffTask = buffTask();
		StartCoroutine(_buffTask);
	}
	
	void Update () {
	
	}
	
	protected void OnDestroy()
	{
	}
	
	public void removeSelf()
	{
		target.buffList.Remove(this);
		Destroy(gameObject);
	}
	
	private void removeSameBuff()
	{
		Buff buff = null;
		foreach(Buff existedBuff in target.buffList)
		{
			if(existedBuff.buffName == buffName)
			{
				buff = existedBuff;
				break;
			}
		}
		
		if(buff != null)
		{
			buff.removeSelf();
		}
	}
	
	IEnumerator buffTask()
	{
		float hotElapsedTime = 0;
		while(elapsedTime < totalTime)
		{
			elapsedTime += Time.deltaTime;
			hotElapsedTime += Time.deltaTime;
			// Heals once a period; subtracting keeps leftover time so ticks do not drift.
			if(hotHeal > 0 && hotCycle > 0 && hotElapsedTime >= hotCycle)
			{
				(target as Character)?.heal(hotHeal);
				hotElapsedTime -= hotCycle;
			}
			
			yield return 0;
		}
		
		removeSelf();
	}
}
