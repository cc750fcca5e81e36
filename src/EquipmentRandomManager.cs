/*
 * Loads the EquipmentShopRandom table once, in the static constructor, and groups its rows into
 * eight per-slot lists of equipment id and weight. It then picks an equipment id for a slot with a
 * weighted roll.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

using System;

public class EquipmentRandomManager
{
	private static EquipmentRandomManager instance;
		
	static EquipmentRandomManager ()
	{
		instance = new EquipmentRandomManager ();
		instance.loadDataList ();
	}
	
	private List<Hashtable> dataList;
	private List<List<EquipmentRandomData>> randomList;
	
	private class EquipmentRandomData{
		public int equipmentId;
		public int randomWeight;
	}
	
	private void initRandomList(){
		// Fixed at eight slots; populateRandomList indexes with slotId - 1, so rows need a slotId
		// from 1 to 8.
		randomList = new List<List<EquipmentRandomData>> (8);
		for (int i = 0; i < 8; ++i) {
			randomList.Add (new List<EquipmentRandomData>());
		}
	}
	
	private void populateRandomList(){
		foreach (Hashtable table in dataList){
			int slotId = table.intForKey ("slotId", 0);
			int equipmentId = table.intForKey ("equipmentId", 0);
			int randomWeight = table.intForKey ("randomWeight", 0);
			
			EquipmentRandomData data = new EquipmentRandomData ();
			data.equipmentId = equipmentId;
			data.randomWeight = randomWeight;
			
			randomList[slotId - 1].Add(data);
		}
	}
	
	public static EquipmentRandomManager sharedManager(){
		return instance;
	}
	
	
	private void loadDataList(){
		dataList = Utils.readCommonDataCSV ("EquipmentShopRandom");
		initRandomList ();
		populateRandomList ();
	}
	
	public int getEquipmentRandomNum ()
	{
		if (dataList == null) {
			return 0;	
		}
		
		return dataList.Count;	
	}
	
	public int getRandomEquipmentIdBySlotId(int slotId){
		
		List<EquipmentRandomData> list = randomList [slotId];
		
		// Integer Range excludes its maximum, so the roll is 1 to 99.
		int randomResult = UnityEngine.Random.Range (1, 100);
		
		int sumWeight = 0;
		
		// Keeps a running sum of weights against the roll: with weights 30, 50, 20, a roll of 45
		// passes 30, reaches 80 and returns the second id; if all weights together stay below the
		// roll, 0 is returned.
		foreach (EquipmentRandomData data in list) {
			sumWeight += data.randomWeight;
			if(sumWeight >= randomResult){
				return data.equipmentId;	
			}
		}	
		
		return 0;
	}
	
	
}
