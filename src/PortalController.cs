using System.Collections.Generic;
using System.Linq;
using MiriZa.SDK.ExEvent;
using UnityEngine;

/// <summary>
/// The portal on the surface, completed with the parts (the location's partsPrefabs) the dog finds
/// underground. OnTrigger sets the parts the dog carries in its bag into the portal or, once all
/// are set, takes the dog through to choose a location. The set parts are kept per main location
/// as parameter 4800.
/// </summary>
public class PortalController : Singleton<PortalController>
{
    private const int PARAM_ID = 4800;

    public GameObject portalEffect;
    public GameObject fullPortal;

    private List<string> _setParts = new List<string>();
    private readonly List<string> _justSet = new List<string>();
    private DBParametrData _param;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    [ExEventHandler(typeof(ApplicationEvents.OnLoad))]
    public void OnLoad(ApplicationEvents.OnLoad e)
    {
        _param = Singleton<DBController>.Instance.GetParamData(PARAM_ID, LevelController.currentMainLevel)
                 ?? new DBParametrData(PARAM_ID, LevelController.currentMainLevel);
        _setParts = string.IsNullOrEmpty(_param.StringValue) ? new List<string>() : _param.StringValue.Split(';').ToList();
        _justSet.Clear();
    }

    private List<string> Parts
    {
        get { return LevelController.currentLevelData.partsPrefabs.Select(part => part.ItemGUIDString).ToList(); }
    }

    public bool IsHavePartsInBag()
    {
        return GetPartsInBag(false).Count > 0;
    }

    public bool HaveSettedParts()
    {
        return _setParts.Count > 0;
    }

    /// <summary>Whether the part is set into the portal.</summary>
    public bool CheckCollectedPart(string guid)
    {
        return _setParts.Contains(guid);
    }

    /// <summary>No part of the location is missing from the portal.</summary>
    public bool AllPartsHave()
    {
        return Parts.All(_setParts.Contains);
    }

    /// <summary>The location has parts and all are set into the portal.</summary>
    public bool AllPartsCollected()
    {
        return Parts.Count > 0 && AllPartsHave();
    }

    public void OnTrigger()
    {
        if (AllPartsCollected())
        {
            Singleton<LocationChoiseWindow>.Instance.Show();
            return;
        }
        foreach (string guid in GetPartsInBag(false))
        {
            Singleton<BagController>.Instance.RemoveItem(guid);
            _justSet.Add(guid);
            SetPart(guid);
            TrialGameManager.Instance.BlockTrial(_setParts.Count);
        }
        Save();
    }

    /// <summary>
    /// With justSet false, the parts now in the bag; with true, the parts the last OnTrigger took
    /// from the bag into the portal (each told once).
    /// </summary>
    public List<string> GetPartsInBag(bool justSet)
    {
        if (!justSet)
            return Singleton<BagController>.Instance.Items.Where(Parts.Contains).ToList();
        List<string> parts = new List<string>(_justSet);
        _justSet.Clear();
        return parts;
    }

    /// <summary>Sets every part into the portal, as the story does after its comics.</summary>
    public void SetPartsForce()
    {
        foreach (string guid in Parts)
            SetPart(guid);
        Save();
        ShowFullPortal();
    }

    /// <summary>Shows the whole portal once every part is set.</summary>
    public void ShowFullPortal()
    {
        fullPortal.SetActive(AllPartsCollected());
    }

    public void EnablePortalEffect()
    {
        portalEffect.SetActive(true);
    }

    private void SetPart(string guid)
    {
        if (!_setParts.Contains(guid))
            _setParts.Add(guid);
    }

    private void Save()
    {
        _param.StringValue = string.Join(";", _setParts.ToArray());
        Singleton<DBController>.Instance.AddObject(_param);
    }
}
