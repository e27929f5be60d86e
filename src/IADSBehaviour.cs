/// <summary>
/// A rewarded-video backend of InGameAdController. The result of a shown ad comes back through
/// InGameAdController.OnFinish.
/// </summary>
public interface IADSBehaviour
{
    void PreInit();
    void Init();
    bool ShowAD();
    bool isReady();
    bool IsShowing();
}
