/// <summary>
/// Reads the "Enemy" table through the CSVManager base, using "enemyType" as the id column, and is
/// reached as one shared instance through sharedManager. Each getter looks up the row with
/// getDataInfo and returns a single column. When no row matches, the numeric getters return 0 or
/// 0.0f, the attack mode falls back to melee and the move mode to walk. getHeight is the exception:
/// it returns 2.0f for an unknown type and also passes 2.0f as the default to floatForKey. The mode
/// getters parse their cells into the Enemy enums through valueForKey, using the same fallbacks as
/// defaults.
/// </summary>
public class EnemyManager : CSVManager<EnemyManager> {
    
    public EnemyManager() : base() {

    }

    protected override void initKey() {
        filePath = "Enemy";
        keyDataId = "enemyType";
    }

    public int getHpMax(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0;

        return info.intForKey("hpMax");
    }
    public int getAttackPower(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0;

        return info.intForKey("attackPower");
    }

    public float getAttackRange(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0.0f;

        return info.floatForKey("attackRange");
    }

    public float getAttackInterval(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0.0f;

        return info.floatForKey("attackInterval");
    }
    public float getMoveSpeed(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0.0f;

        return info.floatForKey("moveSpeed");
    }
    public int getScore(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0;

        return info.intForKey("score");
    }

    public int getDropCoin(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 0;

        return info.intForKey("dropCoin");
    }

    public float getHeight(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return 2.0f;

        return info.floatForKey("height", 2.0f);
    }

    public Enemy.kAttackMode getAttackMode(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return Enemy.kAttackMode.melee;

        return info.valueForKey<Enemy.kAttackMode>("attackMode", Enemy.kAttackMode.melee);
    }

    public Enemy.kMoveMode getMoveMode(int enemyType) {
        var info = getDataInfo(enemyType);
        if (info == null)
            return Enemy.kMoveMode.walk;

        return info.valueForKey<Enemy.kMoveMode>("moveMode", Enemy.kMoveMode.walk);
    }
}
