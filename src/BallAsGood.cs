/// <summary>
/// A roulette ball as an item: bought or awarded like any other item; the mini-map shows it only
/// while the ball buff allows.
/// </summary>
public class BallAsGood : AbstractItem
{
}
