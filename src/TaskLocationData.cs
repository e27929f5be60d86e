/*
 * Inspector data for a location task: location, day, award and item.
 */
using UnityEngine;

public class TaskLocationData : MonoBehaviour
{
	public AbstractLocationData location;
	public int day;
	public AchivementAwardEntry[] award;
	public LocationItemData item;
}
