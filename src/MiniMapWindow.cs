/*
 * Expands a large minimap window out of a small on-screen panel and collapses it back.
 * ContinueShow fades the panel out and bounce-scales the mask and background in, then reveals the
 * close button and decor. It also moves the shared items container into the window and, one frame
 * later, scrolls the content to centre the player icon. Hide plays this in reverse, and the window
 * is deactivated only once the mask has shrunk.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniMapWindow : AbstractWindow<MiniMapWindow>
{
	[SerializeField] private GameObject _miniMapPanelGO;
	[SerializeField] private CanvasGroup _canvasGroup;
	[SerializeField] private RectTransform _content;
	[SerializeField] private RectTransform _contentWindow;
	[SerializeField] private RectTransform _contentMaskWindow;
	[SerializeField] private RectTransform _backgroundWindow;
	[SerializeField] private GameObject _closeButton;
	[SerializeField] private RectTransform _playerIconWindow;
	[SerializeField] private GameObject _itemsContainer;
	[SerializeField] private GameObject _decorContainer;
	[SerializeField] private Transform _itemsPanel;
	[SerializeField] private Transform _itemsWindow;
	[SerializeField] private GameObject _tutorialArrow;

	public override void Hide()
	{
		base.Hide();
		// The small panel comes back and fades in only when the player is not sleeping.
		if (!Singleton<SleepController>.Instance.IsSleeping)
		{
			// The opening fade-out, if still running, would hide the panel when it ends.
			_canvasGroup.DOKill();
			_miniMapPanelGO.SetActive(true);
			_canvasGroup.DOFade(1f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
			{
				_canvasGroup.alpha = 1f;
			});
		}
		_decorContainer.SetActive(false);
		_closeButton.transform.DORotate(new Vector3(0f, 0f, 180f), 0.1f);
		// The close button first spins for 0.1s, and then the 0.1s delay lets it shrink. Only
		// after that do the mask and background collapse.
		_closeButton.transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.1f).OnComplete(() =>
		{
			_closeButton.SetActive(false);
			_contentMaskWindow.DOScale(Vector3.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
			{
				base.gameObject.SetActive(false);
				// The items container is shared, so it goes back under the small panel with its
				// position and scale reset.
				_itemsContainer.transform.SetParent(_itemsPanel);
				_itemsContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				_itemsContainer.transform.localScale = Vector3.one;
			});
			_backgroundWindow.DOScale(Vector3.zero, 0.1f).SetEase(Ease.Linear);
		});
		// OnHide is called at once, before any of the closing tweens finish.
		OnHide();
	}

	protected override void ContinueShow()
	{
		_canvasGroup.DOFade(0f, 0.3f).SetEase(Ease.Linear).OnComplete((() =>
		{
			_miniMapPanelGO.SetActive(false);
		}));
		base.gameObject.SetActive(true);
		_closeButton.SetActive(false);
		_decorContainer.SetActive(false);

		// Starting from zero makes the bounce play from nothing even if an earlier close was cut
		// short.
		_contentMaskWindow.localScale = Vector3.zero;
		_contentMaskWindow.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBounce).OnComplete(() =>
		{
			_closeButton.SetActive(true);
			_closeButton.transform.localScale = Vector3.zero;
			// The button starts turned 180 degrees and unturns after 0.2s, which mirrors the spin
			// in Hide.
			_closeButton.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
			_closeButton.transform.DOScale(Vector3.one, 0.3f);
			_closeButton.transform.DORotate(Vector3.zero, 0.2f).SetDelay(0.2f);
			_decorContainer.SetActive(true);
		});
		_backgroundWindow.localScale = Vector3.zero;
		_backgroundWindow.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBounce);

		_itemsContainer.transform.SetParent(_itemsWindow);
		_itemsContainer.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		_itemsContainer.transform.localScale = Vector3.one;
		// The coroutine waits one frame so it runs after this activation and reparenting.
		StartCoroutine(CenterOfPlayerIcon());

		// If there is no tutorial controller or no current tutorial, the arrow is off.
		if(Singleton<TutorialSceneController>.Instance != null && Singleton<TutorialSceneController>.Instance._currentTutorial != null)
		{
			if(Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialSceneTypes.MINIMAP_CLICK || Singleton<TutorialSceneController>.Instance._currentTutorial.type == TutorialSceneTypes.GOTO_PART_PORTAL)
			{
				_tutorialArrow.SetActive(true);
			}
			else
			{
				_tutorialArrow.SetActive(false);
			}
		}
		else
		{
			_tutorialArrow.SetActive(false);
		}
	}

	public GameObject GetItemsContainer()
	{
		return _itemsContainer;
	}

	private IEnumerator CenterOfPlayerIcon()
	{
		yield return null;
		// For a position of (3, 2) the icon lands at (3*16+7, (2-1)*16+9-32) = (55, -7).
		_playerIconWindow.anchoredPosition = new Vector2((DogBehaviour.DOG_POS_IN_CURRENT_FRAME.x * 16f) + 7f, (DogBehaviour.DOG_POS_IN_CURRENT_FRAME.y - 1f) * 16f + 9f - 32f);
		// The content is shifted by the negated icon position plus half the mask size. For a
		// 200x100 mask that gives (-55, 7) + (100, -50) = (45, -43).
		_contentWindow.anchoredPosition = -_playerIconWindow.anchoredPosition + new Vector2(_contentMaskWindow.rect.width, -_contentMaskWindow.rect.height) / 2f;
	}
}
