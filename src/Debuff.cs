/*
 * Timed effect attached to an Enemy: Start adds a visual effect child, clears the debuffs it
 * replaces, registers in target.debuffList and starts a coroutine. The coroutine slows and tints
 * the target and deals dotDamage every dotCycle seconds until elapsedTime reaches totalTime. It
 * then restores speed to the strongest slow left, resets the tint and removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Debuff : MonoBehaviour {
	public string debuffName;
	public string effectName;
	public float moveSlow;
	//持续伤
	public int dotDamage;
	public float dotCycle;
	public float elapsedTime;
	public float totalTime;
	public bool frozen;
	public Enemy target;
	private IEnumerator _debuffTask;
	public GameObject effect;
	
	void Start () {
		//添加特效
		GameObject fx = CommonUI.loadPrefabFromAssetBundle("Effects", effectName);
		if(fx != null)
		{
			effect = Instantiate(fx);
			CommonUI.addChild(gameObject, effect);
			effect.name = "Effect";
		}
	
		if(Utils.isValidString(debuffName))
		{
			gameObject.name = debuffName;
		}
		
		removeSameDebuff();
		target.debuffList.Add(this);
		_debuffTask = debuffTask();
		StartCoroutine(_debuffTask);
	}
	
	void Update () {
	
	}
	
	protected void OnDestroy()
	{
	}
	
	public void removeSelf()
	{
		target.debuffList.Remove(this);
		Destroy(gameObject);
	}
	
	private void removeSameDebuff()
	{
		// Matches are gathered first because removeSelf changes debuffList, which cannot be
		// changed while the foreach runs over it.
		List<Debuff> delList = new List<Debuff>();
		// A new slow of 0.5 drops a differently named slow of 0.3 or 0.5 but keeps one of 0.7.
		foreach(Debuff existedDebuff in target.debuffList)
		{
			if(existedDebuff.debuffName == debuffName)
			{
				delList.Add(existedDebuff);
			}
			else if(moveSlow > 0 && existedDebuff.moveSlow > 0 && existedDebuff.moveSlow <= moveSlow)
			{
				//小于减速叠减
				delList.Add(existedDebuff);
			}
		}
		
		foreach(Debuff del in delList)
		{
			del.removeSelf();
		}
	}
	
	private float strongestOtherSlow()
	{
		float slow = 0;
		foreach(Debuff other in target.debuffList)
		{
			if(other != this && other.moveSlow > slow)
			{
				slow = other.moveSlow;
			}
		}
		return slow;
	}
	
	IEnumerator debuffTask()
	{
		Material mat = target.GetComponentInChildren<SkinnedMeshRenderer>().material;
		
		//show special effect
		if(moveSlow > 0)
		{
			//set move speed, unless a stronger slow is still on
			target.setMoveSpeedMultiplier(1.0f-Mathf.Max(moveSlow, strongestOtherSlow()));
			// Example: moveSlow 0.3 while another slow of 0.5 is on gives a multiplier of 1 - 0.5
			// = 0.5.
			mat.SetColor("_Color", NGUITools.ParseColor("2A7AFFFF", 0));
		}
		
		if(dotDamage > 0)
		{
			// With both slow and damage, this tint is set last and is the one shown.
			mat.SetColor("_Color", NGUITools.ParseColor("FF8080FF", 0));
		}
		
		float dotElapsedTime = 0;
		while(elapsedTime < totalTime)
		{
			elapsedTime += Time.deltaTime;
			dotElapsedTime += Time.deltaTime;
			if(dotDamage > 0 && dotCycle > 0 && dotElapsedTime >= dotCycle)
			{
				target.hurtOnce(dotDamage, false, false);
				dotElapsedTime -= dotCycle;
			}
			
			yield return 0;
		}
		
		//remove special effect
		if(moveSlow > 0)
		{
			//reset move speed to the strongest slow still on
			target.setMoveSpeedMultiplier(1.0f-strongestOtherSlow());
			// This debuff is still listed when the speed is reset, and strongestOtherSlow skips
			// it; with no other slow left the multiplier is 1.0.
			mat.SetColor("_Color", Color.white);
		}
		
		if(dotDamage > 0)
		{
			mat.SetColor("_Color", Color.white);
		}
		
		removeSelf();
	}
}
