/*
 * Turns the base tower's firing step into an arrow shot: each fire call builds a bare Arrow object
 * at the fire point, copies this tower's target, damage, speed and gravity onto it, loads its
 * model, then launches it.
 */
using UnityEngine;

public class ArcherTower : Tower
{
    //弓箭飞行速度
    public float arrowSpeed;
    //弓箭自由落体加速度
    public float arrowGravity;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void fire()
    {
        GameObject arrowGo = new GameObject("Arrow");
        arrowGo.transform.position = firePoint.position;

        Arrow arrow = arrowGo.AddComponent<Arrow>();
        arrow.overlord = this.gameObject;
        arrow.target = this.target;
        arrow.damage = this.damage;
        arrow.speed = arrowSpeed;
        arrow.g = arrowGravity;
        arrow.initModel(bulletModelName);
        arrow.shoot();
    }
}
