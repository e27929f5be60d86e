/*
 * Marks the places where top objects stand. When InitByLocation arrives, the registrator goes
 * through its list and each place asks BackgroundController to spawn it. A place is skipped if its
 * object is inactive, or if it is flagged as not available while the tutorial runs.
 */
using System.Collections.Generic;
using UnityEngine;

public enum TopObjectTypes
{
    CRAFT,
    PORTAL,
    SHOP,
    COLLECTION,
    USED_TO_GENERATOR,
    SPAWNER,
    PORTAL_LOOK,
    ACHIEVEMENT,
    LOCATION_PORTAL,
    COMICSES,
    ROLL,
    PORTAL_CLOUD,
}
public class TopObjectPlace : MonoBehaviour
{
    public TopObjectTypes type;
    public GameObject linkToSomeObject;
    public bool notAvailableInTutorial;
    public Vector3 offsetButton;
    public void Register()
    {
        if ((notAvailableInTutorial && LevelController.ISTutorialStarted()) || !gameObject.activeSelf) return;
        Singleton<BackgroundController>.Instance.SpawnTopObject(this);
    }
}

public class TopObjectRegistrator : Singleton<TopObjectRegistrator>
{
    public List<TopObjectPlace> places = new List<TopObjectPlace>();
    public TopObjectRegistrator()
    {
        Instance = this;
    }
    /// <summary>
    /// The places spawn once the location that is loading is known.
    /// </summary>
    [MiriZa.SDK.ExEvent.ExEventHandler(typeof(ApplicationEvents.InitByLocation))]
    public void InitByLocation(ApplicationEvents.InitByLocation e)
    {
        StartCoroutine(RegisterAll());
    }
    public System.Collections.IEnumerator RegisterAll()
    {
        foreach (TopObjectPlace place in places)
        {
            place.Register();
            // Yielding null spawns one place per frame instead of all of them at once.
            yield return null;
        }
    }
}
