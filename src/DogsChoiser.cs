/// <summary>
/// The dog choice of the main menu: sets the dog to play, and holds the menu's crystal shop
/// through which its offers are bought.
/// </summary>
public class DogsChoiser : Singleton<DogsChoiser>
{
    public DonatPopupMainMenu DonatPopupMainMenuScript;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public void SetCurrentDog(DogAnimation dog)
    {
        DogsController.SetDog(dog);
    }
}
