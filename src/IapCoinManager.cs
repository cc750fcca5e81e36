/*
 * Looks up in-app coin packs in the IapCoin table keyed by coinId; the price comes from the table,
 * while the coin reward comes from a fixed switch.
 */
using System.Collections;
using UnityEngine;

public class IapCoinManager : CSVManager<IapCoinManager>
{
	public IapCoinManager ()
	{
	}
	
	protected override void initKey ()
	{
		filePath = "IapCoin";	
		keyDataId = "coinId";
	}
	
	public int getRmb(int coinId){
		Hashtable dataInfo = getDataInfo (coinId);
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("rmb", 0);
	}
	
	public int getCoinReward(int coinId){
		int num = 0;
		// Ids not listed here return 0.
		switch (coinId) {
		case 2200081:
			num = 1200;
			break;
		case 2200082:
			num = 6300;
			break;
		case 2200083:
			num = 13200;
			break;
		case 2200084:
			num = 28800;
			break;
		}
		
		return num;
	}
}
