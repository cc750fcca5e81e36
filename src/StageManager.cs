/*
 * Reads stage unlock costs from the Stage table keyed by stageId, one from unlockPrice and one
 * from rmb, with both 0 when absent.
 */
using System.Collections;
using UnityEngine;

public class StageManager : CSVManager<StageManager>
{
	public StageManager ()
	{
	}
		
	protected override void initKey ()
	{
		filePath = "Stage";	
		keyDataId = "stageId";
	}
	
	public int getUnlockPrice(int stageId){
		Hashtable dataInfo = getDataInfo (stageId);
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("unlockPrice", 0);
	}
	
	public int getUnlockRmb(int stageId){
		Hashtable dataInfo = getDataInfo (stageId);
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("rmb", 0);
	}
}
