/// <summary>
/// The dog's animations, named as in its skeleton: the idle loop and the bark ("of of").
/// </summary>
public enum DogAnimations
{
    Idle,
    IdleOfOf
}
