/*
 * Spawns enemies in timed waves around this object's position. startSpawn runs a coroutine that
 * first waits firstDelay. The coroutine then repeatedly picks a random batch size and trims it so
 * the scene's enemy node stays within enemyNumMax children. Each enemy in the batch gets a type
 * drawn at random from enemyTypes. stopSpawn halts the coroutine, and startSpawn stops any earlier
 * run before beginning.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class EnemyPoint : MonoBehaviour
{
    public MainSceneController sceneController;
    
    public float firstDelay;
    public float intervalMin;
    public float intervalMax;

    public int spawnCntMin;
    public int spawnCntMax;

    public float wideX;
    public float wideZ;

    public List<int> enemyTypes;

    Coroutine spawnEnemyTask;

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {

    }

    public void startSpawn()
    {
        stopSpawn();

        spawnEnemyTask = StartCoroutine(doSpawnEnemyTask());
    }

    public void stopSpawn()
    {
        if(spawnEnemyTask != null)
        {
            StopCoroutine(spawnEnemyTask);
        }
    }

    IEnumerator doSpawnEnemyTask()
    {
        var sceneController = MainSceneController.current;

        yield return new WaitForSeconds(firstDelay);

        do
        {
            if (enemyTypes != null && enemyTypes.Count > 0)
            {
                // Integer Random.Range excludes its maximum, hence the +1: a min of 2 and a max of
                // 4 yield 2, 3 or 4.
                int cnt = Random.Range(spawnCntMin, spawnCntMax + 1);

                int currCnt = sceneController.enemyNode.transform.childCount;

                // With enemyNumMax 10, 8 children and cnt 4, cnt becomes 2. If the node already
                // holds 10 or more, cnt drops to zero or below and the loop spawns nothing.
                if(currCnt + cnt > sceneController.enemyNumMax)
                {
                    cnt = sceneController.enemyNumMax - currCnt;
                }

                for (var i = 0; i < cnt; i++)
                {
                    var index = Random.Range(0, enemyTypes.Count);
                    var type = enemyTypes[index];
                    
                    createEnemy(type);
                }
            }

            // The isGaming check comes after this wait, so the first wave after firstDelay spawns
            // even if play has already stopped.
            yield return new WaitForSeconds(Random.Range(intervalMin, intervalMax));


        } while (sceneController.isGaming);

        
    }

    void createEnemy(int type)
    {
        var prefab = Resources.Load("Prefab/Enemy") as GameObject;

        var obj = Instantiate(prefab);
        CommonUI.addChild(sceneController.enemyNode, obj);

        obj.transform.position = transform.position + new Vector3(Random.Range(-wideX, wideX), 0f, Random.Range(-wideZ, wideZ));

        var enemy = obj.GetComponent<Enemy>();
        if (enemy != null)
        {
            enemy.enemyType = type;

            enemy.transform.Rotate(0f, Random.Range(0, 360f), 0f);
        }
    }
}
