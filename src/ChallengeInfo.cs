using System;

/// <summary>
/// A stage's challenge (kChallengeId) and the highest level it was completed at (0 = never).
/// </summary>
[Serializable]
public class ChallengeInfo
{
    public int challengeId;
    public int completeLv;

    public ChallengeInfo(int challengeId)
    {
        this.challengeId = challengeId;
    }
}
