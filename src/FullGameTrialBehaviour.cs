using UnityEngine;

/// <summary>
/// The full game as a store product. Owning it is the DB parameter that TrialGameManager keeps:
/// it ends the trial and the ads.
/// </summary>
public class FullGameTrialBehaviour : AbstractItem
{
    /// <summary>
    /// Starts the store purchase while the game is not owned. TrialGameManager calls it again once
    /// the purchase is recorded, and then there is nothing more to buy.
    /// </summary>
    public override void OnBuy(bool withEvent)
    {
        if (SpecialActionsController.IsFullGameActive())
        {
            return;
        }
        base.OnBuy(withEvent);
    }

    /// <summary>
    /// The store reported the full game paid: TrialGameManager records it.
    /// </summary>
    public override void FinishBuy(bool withEvent)
    {
        if (TrialGameManager.Instance == null)
        {
            Debug.LogError("FullGameTrialBehaviour: no TrialGameManager to record the full game");
            return;
        }
        TrialGameManager.Instance.FinishBuyFullGame();
    }
}
