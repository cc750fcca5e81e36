/*
 * Reads per-skin data from the Skin table keyed by skinId: unlock prices, maximum HP, walk and run
 * speeds, and three stats. Each getter returns the same default whether the whole row or just the
 * column is missing.
 */
using System.Collections;
using UnityEngine;


public class SkinManager : CSVManager<SkinManager>
{
	public SkinManager ()
	{
	}
	
	protected override void initKey ()
	{
		filePath = "Skin";
		keyDataId = "skinId";
	}
	
	public int getUnlockPrice(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("unlockPrice", 0);
	}
	
	public int getUnlockRmb(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("rmb", 0);
	}
	
	public int getHpMax(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			// The defaults are 100 HP here, 5 for walk speed and 8 for run speed; every other
			// getter defaults to 0.
			return 100;	
		}
		
		return dataInfo.intForKey ("hpMax", 100);
	}
		
	public float getWalkSpeed(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);

		if (dataInfo == null) {
			return 5f;	
		}
		
		return dataInfo.floatForKey ("walkSpeed", 5f);
	}
	
	public float getRunSpeed(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 8f;	
		}
		
		return dataInfo.floatForKey ("runSpeed", 8f);
	}
	
	
	public int getAgility(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("agility", 0);
	}
	
	public int getMechanic(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("mechanic", 0);
	}
	
	public int getLuck(int skinId){
		Hashtable dataInfo = getDataInfo (skinId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("luck", 0);
	}
}
