/*
 * Reads supply items from the Supply table keyed by supplyId, with per-level values stored in
 * columns suffixed by the level number.
 */
using System.Collections;
using UnityEngine;

public class SupplyManager : CSVManager<SupplyManager>
{
	public SupplyManager ()
	{
	}
	
	protected override void initKey ()
	{
		filePath = "Supply";	
		keyDataId = "supplyId";
	}
	
	public int getLevelMax(int supplyId){
		Hashtable dataInfo = getDataInfo (supplyId);
		if (dataInfo == null) {
			// A missing row counts as one level, not zero.
			return 1;	
		}
		
		return dataInfo.intForKey ("levelMax", 1);
	}
	
	public int getUpgradePrice(int supplyId, int level){
		Hashtable dataInfo = getDataInfo (supplyId);
		if (dataInfo == null) {
			return 0;	
		}
		
		// Level 3 reads the column upgradePrice_3; a level with no column yields 0.
		string key = string.Format ("upgradePrice_{0}", level);
		
		return dataInfo.intForKey (key, 0);
	}
	
	public int getDamage(int supplyId, int level){
		Hashtable dataInfo = getDataInfo (supplyId);
		if (dataInfo == null) {
			return 0;	
		}
		
		string key = string.Format ("damage_{0}", level);
		
		return dataInfo.intForKey (key, 0);
	}
	
	public float getDuration(int supplyId, int level){
		Hashtable dataInfo = getDataInfo (supplyId);
		if (dataInfo == null) {
			return 0f;	
		}
		
		string key = string.Format ("duration_{0}", level);
		
		return dataInfo.floatForKey (key, 0f);
	}
}
