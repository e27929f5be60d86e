using MiriZa.SDK.ExEvent;

/// <summary>
/// Пример использования
///	class MyClass : Singleton<MyClass>
/// </summary>  
public abstract class Singleton<T> : EventBehaviour
{
    protected Singleton()
    {
    }

    /// <summary>
    /// Not assigned here; each subclass sets it itself, for example in its constructor.
    /// </summary>
    public static T Instance { get; set; }
}
