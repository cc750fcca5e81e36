/*
 * Holds one shared, load-once copy of the "AITask" table as a list of row hashtables, filled by
 * the static constructor before any caller can reach sharedManager. Every getter finds a row by
 * matching its "enemyType" column, then reads one integer column from that row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AITaskManager {

	private const string csvFileName = "AITask";

	public List<Hashtable> dataList;

    private static AITaskManager instance;

	/// <summary>
	/// The static constructor runs once, before the first use of the class, so the table is already
	/// loaded by the time sharedManager returns.
	/// </summary>
	static AITaskManager() {
		instance = new AITaskManager();
		instance.loadDataList();
	}

	private AITaskManager() {

	}

	private void loadDataList() {
		dataList = Utils.readCommonDataCSV(csvFileName);
	}

	public int getEnemyTypeNum() {
		return dataList != null ? dataList.Count : 0;
	}

	public Hashtable getEnemyInfo(int enemyType) {
		// This is a linear scan that returns the first row whose enemyType matches, so with
		// duplicate ids only the earliest row is used; an unloaded or empty table returns null.
		for (int i=0; i<getEnemyTypeNum(); ++i) {
			var dataInfo = dataList[i];
			var id = dataInfo.intForKey("enemyType");
			if (id == enemyType)
				return dataInfo;
		}
		return null;
	}

	public int getMove(int enemyType) {
		var info = getEnemyInfo(enemyType);
		// An unknown type yields 0 rather than an error; for example, getMove(99) with no matching
		// row returns 0.
		if (info == null)
			return 0;
		
		return info.intForKey("move");
	}

	public int getHurt(int enemyType) {
		var info = getEnemyInfo(enemyType);
		if (info == null)
			return 0;
		
		return info.intForKey("hurt");
	}

	public int getAttack(int enemyType) {
		var info = getEnemyInfo(enemyType);
		if (info == null)
			return 0;
		
		return info.intForKey("attack");
	}

    public int getDie(int enemyType) {
        var info = getEnemyInfo(enemyType);
        if (info == null)
            return 0;

        return info.intForKey("die");
    }


	public static AITaskManager sharedManager() {
		return instance;
	}
}
