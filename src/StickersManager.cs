/*
 * Shows an arrow hint on each sticker the player has not yet tapped, and records taps in
 * PlayerPrefs under the prefix plus the sticker type. Init runs from Start and wires each untapped
 * sticker's child button to record the tap. It also attaches a StickerArrowShow that calls
 * VisibleArrow(true) whenever the sticker's object is enabled. VisibleArrow creates one arrow per
 * type from the prefab, caches it in _arrowList and reactivates it later. A tap saves the flag,
 * disables the watcher and destroys the arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class StickersManager : Singleton<StickersManager>
{
	private const string PLAYERPREFS_PREFIX = "StickersShow_";

	[SerializeField] private List<StickerWidget> _stickers;
	[SerializeField] private GameObject _arrowPrefab;

	private Dictionary<StickerType, GameObject> _arrowList;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Init();
	}

	public void ActivateSticker (StickerType type)
	{
		// First throws InvalidOperationException when no widget has this type.
		_stickers.First (s => s.StickerTypeValue == type).GO.SetActive (true);
	}

	public void Init()
	{
		_arrowList = new Dictionary<StickerType, GameObject>();

		foreach (StickerWidget st in _stickers)
		{
			// Stickers already tapped get neither a listener nor a watcher, so their arrow never
			// appears.
			if (GetStickerShow(st.StickerTypeValue))
			{
				continue;
			}

			Button button = st.GO.GetComponentInChildren<Button>();
			StickerType stickerType = st.StickerTypeValue;
			button.onClick.AddListener(() => StickerClick(stickerType));

			StickerArrowShow stickerArrowShow = st.GO.AddComponent<StickerArrowShow>();
			stickerArrowShow.Init(st.StickerTypeValue, VisibleArrow);
		}

	}

	private void StickerClick(StickerType stickerType)
	{
		SetStickerShow(stickerType, true);
		VisibleArrow(stickerType, false);
	}

	private bool GetStickerShow(StickerType stickerType)
	{
		// A missing key reads as not yet tapped.
		if (PlayerPrefs.HasKey(PLAYERPREFS_PREFIX + stickerType))
		{
			return (PlayerPrefs.GetInt(PLAYERPREFS_PREFIX + stickerType) == 1);
		}
		return false;
	}

	private void SetStickerShow(StickerType stickerType, bool status)
	{
		PlayerPrefs.SetInt(PLAYERPREFS_PREFIX + stickerType, status ? 1 : 0);
		PlayerPrefs.Save();
	}

	private void VisibleArrow(StickerType stickerType, bool status)
	{
		if (status)
		{
			if (_arrowList.ContainsKey(stickerType))
			{
				_arrowList[stickerType].SetActive(true);
			}
			else
			{
				GameObject instance = Instantiate(_arrowPrefab, GetStickersWidget(stickerType).GO.transform, false);
			    instance.transform.localScale = new Vector3(150f, 150f, 150f);
			    instance.GetComponent<RectTransform>().anchoredPosition = new Vector2(50f, 0f);
				_arrowList.Add(stickerType, instance);
			}
		}
		else
		{
			// Turns off the watcher, also for a tap before the arrow exists, so enabling the
			// sticker again cannot bring the arrow back.
			GetStickersWidget(stickerType).GO.GetComponentInChildren<StickerArrowShow>().enabled = false;
			if (_arrowList.ContainsKey(stickerType))
			{
				Destroy(_arrowList[stickerType]);
				_arrowList.Remove(stickerType);
			}
		}
	}

	private StickerWidget GetStickersWidget(StickerType stickerType)
	{
		// NONE returns null without searching, and a type with no widget also returns null.
		if (stickerType == StickerType.NONE) return null;

		for (int i = 0; i < _stickers.Count; i++)
		{
			if (_stickers[i].StickerTypeValue == stickerType) return _stickers[i];
		}
		return null;
	}
}

[Serializable]
public class StickerWidget
{
	public StickerType StickerTypeValue;
	public GameObject GO;
}
