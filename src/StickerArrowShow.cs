/*
 * Each time this component is enabled after Init, it passes its stored sticker type and true to
 * the callback that Init supplied.
 */
using System;
using UnityEngine;


public class StickerArrowShow : MonoBehaviour
{
	private StickerType _stickerType;
	private Action<StickerType, bool> _visibleArrow;

	private void OnEnable()
	{
		if (_visibleArrow != null)
		{
			_visibleArrow.Invoke(_stickerType, true);
		}
	}

	public void Init(StickerType stickerType, Action<StickerType, bool> visibleArrow)
	{
		_stickerType = stickerType;
		_visibleArrow = visibleArrow;
	}
}
