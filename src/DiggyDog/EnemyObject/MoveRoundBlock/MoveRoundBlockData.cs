/*
 * Generation input for one track cell: position, track Number and start flag.
 */
using UnityEngine;
namespace DiggyDog.EnemyObject.MoveRoundBlock
{
  public class MoveRoundBlockData
  {
    public Vector2 Position;
    public int Number;
    public bool StartPosition;
  }
}
