/*
 * Moves a NavMeshAgent near the character on a timer and spawns a random supply pickup where the
 * agent stands. doSupplyTask alternates waiting, redirect and a separate createSupply coroutine.
 * stopSupply halts only the loop, so a createSupply already running still finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class SupplyRabbit : MonoBehaviour
{
	NavMeshAgent agent;
	Coroutine supplyTask;
	MainSceneController ctrl;

	protected void Awake()
	{
		ctrl = MainSceneController.current;
	}

	// Use this for initialization
	void Start ()
	{
		agent = GetComponent<NavMeshAgent>();
		agent.enabled = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	IEnumerator doSupplyTask()
	{
		// Luck acts as a percentage that shortens the wait: luck 20 multiplies the interval by
		// 0.8.
		float t = (UserData.current.stageLevel - 1) / 3;
		t *= 1f - ctrl.character.getLuck() * 0.01f;

		while (ctrl.isGaming)
		{
			yield return new WaitForSeconds(t);
			redirect();
			// The supply is made wherever the agent has moved to after these 5 seconds.
			yield return new WaitForSeconds(5f);
			StartCoroutine(createSupply());
		}
	}

	void redirect()
	{
		Vector2 v = Random.insideUnitCircle * 6f;
		Vector3 offset = new Vector3(v.x, 0f, v.y);
		Vector3 point = MainSceneController.current.character.transform.position + offset;
		agent.enabled = true;
		agent.SetDestination(point);
		agent.Resume();
	}

	IEnumerator createSupply()
	{
		//播放传送特效，停0.5s，然后生成
		Vector3 pos = transform.position;
		GameObject effect_prefab = CommonUI.loadPrefabFromAssetBundle("Effects", "SupplyEnterEffect");
		if (null != effect_prefab)
		{
			GameObject effect_model = GameObject.Instantiate(effect_prefab);
			effect_model.transform.position = pos;
			Destroy(effect_model, 2f);
		}

		yield return new WaitForSeconds(0.5f);

		GameObject supply_prefab = Resources.Load("Prefab/Supply") as GameObject;
		if (null != supply_prefab)
		{
			GameObject supply_model = GameObject.Instantiate(supply_prefab);
			CommonUI.addChild(MainSceneController.current.supplyNode, supply_model);
			// Uses the position captured before the half-second wait, so the pickup appears where
			// the effect played even if the agent moves.
			supply_model.transform.position = pos;
			Supply supply = supply_model.GetComponent<Supply>();

			// Random.Range with ints excludes the upper bound, so each entry is equally likely.
			// supplyList must not be empty.
			int idx = Random.Range(0, UserData.current.supplyList.Count);
			SupplyInfo info = UserData.current.supplyList[idx];

			supply.info = info;

			AudioPlayer.current.playSound("SupplyAppear", 0.3f);
		}
	}

	public void startSupply()
	{
		supplyTask = StartCoroutine(doSupplyTask());
	}

	public void stopSupply()
	{
		if (null != supplyTask)
		{
			StopCoroutine(supplyTask);
		}
	}
}
