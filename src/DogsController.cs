using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The list of dogs and the one being played. Once the database is ready it restores the chosen
/// dog and raises ApplicationEvents.OnFinishInitDogs.
/// </summary>
public class DogsController : Singleton<DogsController>
{
    private const string CURRENT_DOG_KEY = "DogsController_current";

    public DogAnimation[] dogs = new DogAnimation[0];

    private static bool _isInit;
    private static DogAnimation _currentDog;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        _isInit = false;
        _currentDog = null;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnFinishInitDB))]
    public void OnFinishInitDB(ApplicationEvents.OnFinishInitDB e)
    {
        string name = PlayerPrefs.GetString(CURRENT_DOG_KEY, string.Empty);
        _currentDog = dogs.FirstOrDefault(d => d.DogName == name && d.IsAvailableForUse())
                      ?? dogs.FirstOrDefault(d => d.IsAvailableForUse());
        _isInit = true;
        ApplicationEvents.OnFinishInitDogs.Call();
    }

    public static bool IsInit()
    {
        return _isInit;
    }

    public static List<DogAnimation> GetDogs()
    {
        return Instance.dogs.ToList();
    }

    /// <summary>The dog being played.</summary>
    public static DogAnimation GetDog()
    {
        return _currentDog;
    }

    /// <summary>
    /// Chooses the dog to play. Only a dog that is available for use is remembered for the next
    /// launch, so a trial dog is not kept after its trial.
    /// </summary>
    public static void SetDog(DogAnimation dog)
    {
        _currentDog = dog;
        if (dog.IsAvailableForUse())
        {
            PlayerPrefs.SetString(CURRENT_DOG_KEY, dog.DogName);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The dog after the given one in the list, round to the first after the last; with
    /// onlyAvailable, locked dogs are passed over.
    /// </summary>
    public static DogAnimation GetNextDog(bool onlyAvailable, DogAnimation dog)
    {
        DogAnimation[] list = Instance.dogs;
        int index = System.Array.IndexOf(list, dog);
        for (int i = 1; i <= list.Length; i++)
        {
            DogAnimation next = list[(index + i) % list.Length];
            if (!onlyAvailable || next.IsAvailableForUse())
                return next;
        }
        return dog;
    }
}
