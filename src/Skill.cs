/*
 * Base component for skills: it carries the shared settings and destroys itself in Update once the
 * main scene stops gaming. Subclasses use showEffect to spawn the effect prefab. Its enemy queries
 * read every Enemy under the scene's enemy node and measure distance from this skill's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skill : MonoBehaviour {
    public enum kType
    {
        circle,
        line,
        rain,
        bolt,
        field,
        bullet
    };
    
    /// <summary>
    /// The values use separate bits, so 3 means both.
    /// </summary>
    public class TargetBit
    {
        public const int enemy = 1;
        public const int character = 2;
    };
    
    public int skillId;
    public kType type;
	public float lifeTime;
	public string effectName;
	public float effectDuration;
	public string soundName;
    public Player caster;
    public int targetMask;
   
	// Use this for initialization
	protected virtual void Start () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
        // Subclasses overriding Update must call this base to keep the cleanup.
        if(!MainSceneController.current.isGaming)
        {
            Destroy(gameObject);
        }
    }
    
    protected void showEffect(bool followSkill)
	{
		GameObject fx = CommonUI.loadPrefabFromAssetBundle("Effects", effectName);
		if(fx != null)
		{
			GameObject ins_fx = Instantiate(fx);
			CommonUI.addChild(gameObject, ins_fx);
			// Detaching leaves the effect where it spawned instead of moving with the skill.
			if(!followSkill)
			{
				//作为预制实例的子节点，每一个子节点的缩放都会和预制实例一致，因此需要处理一次ParentChange
				ins_fx.transform.parent = null;
			}
			
			// With no positive duration the effect is not timed out; if it stays a child, it goes
			// with the skill.
			if(effectDuration > 0)
			{
				Destroy(ins_fx, effectDuration);
			}
		}
	}
    
    protected List<Enemy> findNearEnemies(float range, bool ignoreHeight=false)
    {
        List<Enemy> result = new List<Enemy>();
        Enemy[] enemies = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
        if(enemies != null)
        {
            for(int i = 0; i < enemies.Length; i++)
            {
                Enemy enemy = enemies[i];
                Vector3 enemyPos = enemy.transform.position;
                // Ignoring height puts the enemy at y 0 while the skill keeps its y. Otherwise the
                // skill's y is clamped into the enemy's span: for an enemy at 0 with height 2, a
                // skill at 1.5 gives 1.5, so only horizontal distance counts. A skill at 3 gives
                // 2, a one-unit vertical gap.
                if(ignoreHeight)
                {
                    enemyPos.y = 0;
                }
                else
                {
                    //当前skill高度比不是远大于enemy高度，这里认为技能可以伤到enemy
                    enemyPos.y = Mathf.Clamp(transform.position.y, enemyPos.y, enemyPos.y+enemy.height);
                }
                float dis = Vector3.Distance(transform.position, enemyPos);
                if(dis <= range)
                {
                    result.Add(enemy);
                }
            }
        }
        return result;
    }
    
    protected Enemy findNearestEnemy(float range, bool inScreen=false, List<Enemy> ignoreList=null)
    {
        Enemy result = null;
        // maxDis shrinks to each hit, and <= lets a later, equally near enemy win; the result is
        // null when none is in range. Unlike findNearEnemies, dead enemies are skipped.
        float maxDis = range;
        Enemy[] enemies = MainSceneController.current.enemyNode.GetComponentsInChildren<Enemy>();
        if(enemies != null)
        {
            for(int i = 0; i < enemies.Length; i++)
            {
                Enemy enemy = enemies[i];
                if(enemy.hp <= 0)
                    continue;
                    
                if(ignoreList != null && ignoreList.Contains(enemy))
                    continue;
                    
                if(inScreen && !CommonUI.isObjectInView(enemy.gameObject))
                    continue;
                    
                float dis = Vector3.Distance(transform.position, enemy.transform.position);
                if(dis <= maxDis)
                {
                    result = enemy;
                    maxDis = dis;
                }
            }
        }
        return result;
    }
    
    public bool isCharacterInRange(float range)
    {
        Vector3 characterPos = MainSceneController.current.character.transform.position;
        if(Vector3.Distance(characterPos, transform.position) < range)
        {
            return true;
        }
        return false;
    }
}
