using UnityEngine;

/// <summary>
/// Feeds the dog at its kennel: after StartEat the food rises by eatPerSecond until it is full;
/// StopEat (an opened window) stops the meal.
/// </summary>
public class AutoEatController : Singleton<AutoEatController>
{
    public float eatPerSecond = 1f;

    private bool eating;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void StartEat()
    {
        eating = true;
        if (Singleton<IngameTutorial>.Instance != null) Singleton<IngameTutorial>.Instance.FinishFoodTutorial();
    }

    public void StopEat()
    {
        eating = false;
    }

    void Update()
    {
        if (!eating)
        {
            return;
        }
        FoodController food = Singleton<FoodController>.Instance;
        food.Value += eatPerSecond * Time.deltaTime;
        if (food.GetValuePercent() >= 1f)
        {
            eating = false;
        }
    }
}
