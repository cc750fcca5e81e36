/*
 * A new StageInfo fills challengeList with challenge ids 1 to 3, the values of kChallengeId.
 * getChallengeInfo looks one up by id, and the name and price properties read the Stage table on
 * each access.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A player's progress on one stage. Name and prices come from the Stage table.
/// </summary>
[Serializable]
public class StageInfo
{
    public int stageId;
    public bool unlock;
    public int highLevel;
    public List<ChallengeInfo> challengeList = new List<ChallengeInfo>();

    public StageInfo(int stageId)
    {
        this.stageId = stageId;
        for (int i = 1; i <= 3; i++)
        {
            challengeList.Add(new ChallengeInfo(i));
        }
    }

    public string stageName { get { return StageManager.sharedManager().getName(stageId); } }
    public int unlockPrice { get { return StageManager.sharedManager().getUnlockPrice(stageId); } }
    public int unlockRmb { get { return StageManager.sharedManager().getUnlockRmb(stageId); } }

    public ChallengeInfo getChallengeInfo(int challengeId)
    {
        // Null when no entry has that id, such as 0 or 4 on a new StageInfo.
        return challengeList.Find(c => c.challengeId == challengeId);
    }
}
