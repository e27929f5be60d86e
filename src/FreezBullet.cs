/*
 * Bullet whose Move runs the base movement, then replaces rb's velocity with GetMoveVector scaled
 * by speedMove. Player damage is unchanged from Bullet.
 */
using DiggyDog.EnemyObject;
using UnityEngine;

public class FreezBullet : Bullet
{
  public float timeActive;
  public float timeDeltaDamage;
  public float damageValue;

  protected override void PlayerDamage(PlayerController player)
  {
    base.PlayerDamage(player);
  }

  protected override void Move()
  {
    base.Move();
    this.rb.velocity = this.GetMoveVector() * this.speedMove;
  }
}
