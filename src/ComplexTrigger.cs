/*
 * Groups 2D trigger zones by an integer key, so that the player entering or leaving any zone plays
 * an animator trigger on every zone in that group. Each instance registers itself in Awake in a
 * static sorted map from group to a set of triggers, and removes itself in OnDestroy. The static
 * ShowGroup and HideGroup walk that set and fire the first or second entry of ShowHideStrings on
 * each member. The map is static, so all instances share it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ComplexTrigger : MonoBehaviour
{
    /// <summary>
    /// Keyed and ordered by group number; a set per group means a trigger is held only once even if
    /// Add ran twice.
    /// </summary>
    static SortedDictionary<int, HashSet<ComplexTrigger>> TriggerGroups = new SortedDictionary<int, HashSet<ComplexTrigger>>();

    public int Group;
    public Animator Animator;
    public string[] ShowHideStrings;

    private bool isShown = false;

    public bool IsShown
    {
        get { return isShown; }
        set { isShown = value; }
    }

    private void Awake()
    {
        Add();
        // This check runs after Add, so a trigger with fewer than two strings is already
        // registered when the exception is thrown; index 0 is the show trigger and index 1 the
        // hide trigger.
        if (ShowHideStrings == null || ShowHideStrings.Length < 2) 
            throw new Exception("ShowHideStrings is incorrect!");
    }

    private void Add()
    {
        // The first trigger of a group adds its key with a null set, which is replaced below.
        if (!TriggerGroups.ContainsKey(Group))
            TriggerGroups.Add(Group, null);
        if (TriggerGroups.ContainsKey(Group))
        {
            var members = TriggerGroups[Group];
            if (members == null)
            {
                members = new HashSet<ComplexTrigger>();
                TriggerGroups[Group] = members;
            }
            members.Add(this);
        }
    }

    private void OnDestroy()
    {
        // A destroyed trigger leaves its group, so ShowGroup and HideGroup reach live ones only.
        HashSet<ComplexTrigger> list;
        if (TriggerGroups.TryGetValue(Group, out list) && list != null)
            list.Remove(this);
    }

    private void Show()
    {
        Animator.SetTrigger(ShowHideStrings[0]);
    }

    private void Hide()
    {
        Animator.SetTrigger(ShowHideStrings[1]);
    }

    public static void ShowGroup(int gr)
    {
        // An unknown group does nothing, and a group whose triggers were all destroyed keeps an
        // empty set.
        if (TriggerGroups.ContainsKey(gr))
        {
            foreach (var animatedTrigger in TriggerGroups[gr])
                animatedTrigger.Show();
        }
    }
    public static void HideGroup(int gr)
    {
        if (TriggerGroups.ContainsKey(gr))
        {
            foreach (var animatedTrigger in TriggerGroups[gr])
                animatedTrigger.Hide();
        }
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if(CheckCollider(other))
        {
            ShowGroup(Group);
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        // Leaving hides the whole group, even while the player is still inside another zone of the
        // same group.
        if (CheckCollider(other))
        {
            HideGroup(Group);
        }
    }

    /// <summary>
    /// Only colliders carrying a PlayerController component count.
    /// </summary>
    private bool CheckCollider(Collider2D coll)
    {
        return coll.GetComponent<PlayerController>() != null;
    }
}
