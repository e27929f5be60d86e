/*
 * Empty PropertyAttribute used to mark string id fields, such as AchievementData.Guid.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute {
}
