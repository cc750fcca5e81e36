/*
 * Moves a projectile from where it spawns toward a target along an arc, then deals damage and
 * removes itself. The shoot method sets the aim point and starts a coroutine. Each frame, the
 * coroutine rebuilds the arc from the fixed start point and places and turns the arrow by elapsed
 * time. When time runs out, hitTarget ends the flight.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour
{
    public GameObject model;
    public GameObject overlord;
    public Transform target;
    public Vector3 dstPos;
    public float speed;
    public int damage;
    //弓箭自由落体加速度
    public float g;

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Any existing model is destroyed first, so if the Effects bundle has no such prefab the arrow
    /// is left with no model.
    /// </summary>
    public void initModel(string modelName){
    	if(model!=null){
    		Destroy(model);
    	}
        GameObject prefabGo = CommonUI.loadPrefabFromAssetBundle("Effects",modelName);
        if(null==prefabGo){
        	return;
        }
        model = Instantiate(prefabGo);
        CommonUI.addChild(this.gameObject,model);
    }

    public void shoot(){
        // The target must be assigned before this call, and the aim point is one unit above it.
        dstPos = target.position+new Vector3(0,1,0);
        StartCoroutine(doPersueTask());
    }

    IEnumerator doPersueTask()
    {
    	//起点
    	Vector3 srcPos = transform.position;
        float flyTime = 0f;
        while (gameObject.activeSelf)
        {
        	if(target!=null){
        		dstPos = target.position+new Vector3(0,1,0);
        	}
        	//目标距离
            float dstD = Vector3.Distance(dstPos, srcPos);
            //飞行总时间
            float totalFlyTime = dstD / speed;
            // Total time is recomputed every frame from the current distance, so a moving target
            // stretches or shortens the flight; at distance 20 and speed 10 it is 2 seconds.
            if (flyTime >= totalFlyTime)
            {
                transform.position = dstPos;
                hitTarget();
                break;
            }

            //投射物坐标计算模型:
            //匀速直线运动公式： X=X0+Vx*t
            // 计算投影面:
            Vector3 originDstPos = new Vector3(srcPos.x,dstPos.y,srcPos.z);
            //水平方向
            Vector3 originDstPosUnitVector = (dstPos-originDstPos).normalized;
            // This is the horizontal distance from the vertical line through the start to the aim
            // point.
            float dstH = (dstPos-originDstPos).magnitude;
            float deltaH = dstPos.y-srcPos.y;
            //自由落体方向速度
            float velA0 = (deltaH)/totalFlyTime-0.5f*g*totalFlyTime;
            //当时时间
            float velA = velA0+g*flyTime;

            Vector3 vectorB = originDstPosUnitVector*(dstH/totalFlyTime);

            //在当前时间
            Vector3 curPos = originDstPos+vectorB*flyTime;
            float deltaCurH = velA0*flyTime+0.5f*g*flyTime*flyTime;
            curPos.y = srcPos.y+deltaCurH;
            transform.position = curPos;

            // Pointing forward along the horizontal velocity plus the current vertical velocity
            // tilts the arrow along its arc.
            Vector3 curIncVel = vectorB;
            curIncVel += new Vector3(0,velA,0);
            transform.forward = curIncVel;

            yield return 0;
            // Time advances after the yield, so the first frame places the arrow at time zero.
            flyTime += Time.deltaTime;
        }
    }

    void hitTarget()
    {
        playHitEffect();
        AudioPlayer.current.playSound("HitEnemy", 0.3f);
        // The target may be gone by impact; then the effect and sound still play but no damage is
        // dealt.
        if(target!=null){
	        Enemy enemy = target.GetComponentInParent<Enemy>();
	        if (enemy != null)
	        {
	            enemy.hurtOnce(damage, false, false);
	        }
	    }
        Destroy(this.gameObject);
    }

    void playHitEffect(){
        GameObject effect = CommonUI.loadPrefabFromAssetBundle("Effects","HitEnemyEffect");
        if(effect!=null){
            GameObject ins = Instantiate(effect);
            CommonUI.addChild(this.gameObject,ins);
            // Detaching the effect lets it start at the arrow's position yet outlive the arrow's
            // own Destroy for its one second.
            ins.transform.parent = null;
            Destroy(ins,1);
        }
    }
}
