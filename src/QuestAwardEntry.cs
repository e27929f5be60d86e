/*
 * Serializable pair of an item and a count, edited in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestAwardEntry {

	public AbstractItem item;
	public int count;
}
