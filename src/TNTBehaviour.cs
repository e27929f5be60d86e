using DiggyDog.EnemyObject.DangerDoor;
using DiggyDog.EnemyObject.Thicket;
using UnityEngine;

/// <summary>
/// A TNT: in the bag an item; used from the panel, a copy is placed at the dog and goes off after a
/// short fuse, or at once when an enemy touches it (TntEnemyTrigger). The blast radius is its level.
/// </summary>
public class TNTBehaviour : AbstractItem
{
    private const float FUSE_TIME = 2f;

    public int level;
    /// <summary>
    /// The TNT given by the scene tutorial: its use and its blast move the tutorial on.
    /// </summary>
    public bool isTutotoralTnt;

    private bool _exploded;

    public Sprite IconForPanel
    {
        get { return GetIcon(); }
    }

    public override bool ClickFromPanel()
    {
        TNTBehaviour placed = Instantiate(this, Singleton<PlayerController>.Instance.transform.position, Quaternion.identity);
        placed.gameObject.SetActive(true);
        placed.Invoke("Explode", FUSE_TIME);

        if (isTutotoralTnt)
        {
            isTutotoralTnt = false;
            if (TutorialSceneController.Instance != null)
            {
                TutorialSceneController.Instance.OnTntUse();
            }
        }
        if (Singleton<IngameTutorial>.Instance != null)
        {
            Singleton<IngameTutorial>.Instance.OnUseTnt();
        }
        AchievementEvents.OnProgressAddWithItem.Call(AchievementConditionTypes.USE_ITEM, this);
        return true;
    }

    public void Explode()
    {
        if (_exploded)
        {
            return;
        }
        _exploded = true;
        MapController.Instance.ExplodeZone(level, transform.position, true, false, null, false, true);
        // The thickets and danger doors in the blast's cells go with it.
        Vector2 centre = new Vector2(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        for (int x = -level; x <= level; x++)
            for (int y = -level; y <= level; y++)
                if (x * x + y * y <= level * level)
                {
                    ThicketBehaviour.TNTDestroy(centre + new Vector2(x, y));
                    DangerDoorBehaviour.TNTDestroy(centre + new Vector2(x, y));
                }
        if (isTutotoralTnt && TutorialSceneController.Instance != null)
        {
            TutorialSceneController.Instance.OnExplodeTNT();
        }
        Destroy(gameObject);
    }
}
