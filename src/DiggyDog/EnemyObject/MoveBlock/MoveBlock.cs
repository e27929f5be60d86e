/*
 * Builds sliding blocks from template cells and then moves them. The static members share one list
 * of points and one prefab: ClearGenerateData empties the list and AddGeneratePoint fills it.
 * GenerateBufferFlush then consumes the list, groups touching cells, places one prefab per group
 * and sets its two ends. After that, each block's Update moves it back and forth between those
 * ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DiggyDog.EnemyObject.MoveBlock
{
    /// <summary>
    /// A block that slides to and fro along a straight track of cells. The MB cells of a template
    /// are gathered with AddGeneratePoint; GenerateBufferFlush puts one block on each run of
    /// neighbouring cells, going from its first cell to its last.
    /// </summary>
    public class MoveBlock : ICanBeInTemplate
    {
        static readonly List<Vector2> points = new List<Vector2>();
        /// <summary>
        /// Only the prefab from the last AddGeneratePoint call is kept, and every block made by the
        /// flush uses it.
        /// </summary>
        static GameObject prefabTemplate;

        public Vector2 startPosition;
        public Vector2 endPosition;
        public float speedMove = 1f;
        public bool ToForward = true;

        void Update()
        {
            Vector3 target = ToForward ? endPosition : startPosition;
            Vector3 way = target - transform.position;
            float step = speedMove * Time.deltaTime;
            // When the target is within one frame's step, the block snaps onto it and turns round.
            // For example, with speed 1 and deltaTime 0.016, a block 0.014 units away snaps, while
            // one 0.03 away moves 0.016 closer. A one-cell block has equal ends, so it flips
            // direction every frame.
            if (way.magnitude <= step)
            {
                transform.position = target;
                ToForward = !ToForward;
            }
            else
            {
                transform.position += way / way.magnitude * step;
            }
        }

        public static void ClearGenerateData()
        {
            points.Clear();
        }

        public static void AddGeneratePoint(Vector2 position, GameObject prefab)
        {
            prefabTemplate = prefab;
            points.Add(position);
        }

        public static void GenerateBufferFlush()
        {
            while (points.Count > 0)
            {
                List<Vector2> line = new List<Vector2> { points[0] };
                points.RemoveAt(0);
                // line.Count is read again on each pass, so cells added during the loop are
                // searched too. This flood fill gathers every cell chained by gaps under 1.1: side
                // neighbours on a unit grid join, but diagonal ones, about 1.41 apart, do not.
                for (int i = 0; i < line.Count; i++)
                {
                    // Walking backwards keeps RemoveAt from skipping the point that follows a
                    // removed one.
                    for (int k = points.Count - 1; k >= 0; k--)
                    {
                        if (Vector2.Distance(points[k], line[i]) < 1.1f)
                        {
                            line.Add(points[k]);
                            points.RemoveAt(k);
                        }
                    }
                }
                // The ends are the first and last cells in Vector2Comparer's order, so a bent run
                // still slides in a straight line between them.
                line.Sort(new Vector2Comparer());
                GameObject go = Instantiate(prefabTemplate, line[0], Quaternion.identity);
                go.transform.SetParent(Singleton<global::Map>.Instance.transform);
                MoveBlock block = go.GetComponent<MoveBlock>();
                block.startPosition = line[0];
                block.endPosition = line[line.Count - 1];
            }
        }
    }
}
