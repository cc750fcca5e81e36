/*
 * Reads prop prices from the Prop table keyed by propId, returning 0 for an unknown prop or a
 * missing price.
 */
using System.Collections;
using UnityEngine;

public class PropManager : CSVManager<PropManager>
{
	public PropManager ()
	{
	}
	
	protected override void initKey ()
	{
		filePath = "Prop";
		keyDataId = "propId";
	}
	
	public int getPrice(int propId){
		Hashtable dataInfo = getDataInfo (propId);
		
		if (dataInfo == null) {
			return 0;	
		}
		
		return dataInfo.intForKey ("price", 0);
	}
}
