/*
 * Holds the editor-set settings for one tutorial stage: its dialog texts, item GUID, arrows,
 * dialog NPC, zoom flags, and flags that block UI, digging, inventory or food. No behaviour is
 * defined here.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialSceneStage
{
    public bool haveStartDialog;
    public string startTexts;
    public string endTexts;
    public string itemGUID;
    public GameObject arrow;
    public GameObject arrowSecondStage;
    public GameObject arrowThirdStage;
    public bool tntArrow;
    public TutorialSceneTypes type;
    public bool SellItem;
    public bool ShopTutorial;
    public bool BlockedInventory;
    public Transform DialogNPC;
    public Vector3 cloudPosition;
    public bool blockFoodTutorial;
    public NPCSounder dialogSounder;
    public bool StartZoomAnimation;
    public bool EndZoomAnimation;
    public bool BlockUI;
    public bool BlockDig;
}
