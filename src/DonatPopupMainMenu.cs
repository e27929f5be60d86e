/*
 * Shows a crystal-shop popup with a scale tween and starts a store purchase for a clicked item. On
 * a successful purchase it reports analytics, adds the paid crystals to the saved parameter record
 * and shows the award window. Awake trims the list of shop elements to five and sizes the scroll
 * content to match. BuyItem passes the store ID to Purchaser, and OnFinishBuy is the callback that
 * receives the result. The purchased item is resolved from the returned ID, not from the stored
 * _item. Buying the action item sets a PlayerPrefs flag and reinitialises each element so its
 * timer check sees the purchase.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DonatPopupMainMenu : MonoBehaviour
{
   [SerializeField] private AwardMainMenuWindow _awardMainMenuWindow;
   [SerializeField] private Sprite _crystalSprite;
   [SerializeField] private DonatWindowElement[] _donatWindowElement;
   [SerializeField] private AbstractItem _actionBuyableItem;

   [SerializeField] private RectTransform _popupImage;
   [SerializeField] private UIScale _popupImageUiScale;
   [SerializeField] private Animator _closeButton;
   [SerializeField] private RectTransform _content;
   
   private AbstractItem _item;

   private void Awake()
   {
      // Only the first 5 elements are kept; any further one is hidden and dropped.
      DonatWindowElement[] newArray = new DonatWindowElement[Mathf.Min(_donatWindowElement.Length, 5)];
      for (int i = 0; i < _donatWindowElement.Length; i++)
      {
         if (i < 5)
         {
            newArray[i] = _donatWindowElement[i];
         }
         else
         {
            _donatWindowElement[i].gameObject.SetActive(false);
         }
      }

      _donatWindowElement = newArray;
      // Each kept element takes 155 units of height, so 5 elements give a content height of 775.
      _content.sizeDelta = new Vector2(_content.sizeDelta.x,155*_donatWindowElement.Length);
   }

   public void Show()
   {
      gameObject.SetActive(true);
      // Starts as a thin horizontal line (X 0, Y 0.05), so the tween opens it width-first and then
      // height.
      _popupImage.localScale = new Vector3(0, 0.05f, 1);
      Sequence sequence = DOTween.Sequence();
      sequence.Append(_popupImage.DOScaleX(_popupImageUiScale.GetScale(), 0.15f))
         .Append(_popupImage.DOScaleY(_popupImageUiScale.GetScale(), 0.25f));
      sequence.Play();
   }

   public void Hide()
   {
      Sequence sequence = DOTween.Sequence();
      // Reverses Show by collapsing the height first and then the width. OnHide deactivates the
      // object only after both tweens finish.
      sequence.Append(_popupImage.DOScaleY(0.05f, 0.25f))
         .Append(_popupImage.DOScaleX(0, 0.15f))
         .OnComplete(OnHide);
      sequence.Play();
      _closeButton.Play("Out");
   }

   private void OnHide()
   {
      gameObject.SetActive(false);
   }
   public void BuyItem(AbstractItem item)
   {
      _item = item;

      BuyAbleItem buyableParams = item.GetBuyAbleParams();
      // An item without buyable parameters is kept in _item but never sent to the store.
      if (buyableParams == null )
      {
         return;
      }

       Purchaser.Instance.BuyProductID(item.storeID, OnFinishBuy);
   }

   private void OnFinishBuy(string id, bool status)
   {
      if (status)
      {
         // The paid product, which need not be the one clicked last.
         _item = Array.Find(Purchaser.Instance.items, e => e.storeID == id);
         var goodsName = "BUY_ITEM";
         Hashtable parameters = new Hashtable();
         parameters.Add("Name", _item.gameObject.name);
         parameters.Add("Type", "ShopMainMenu");
         parameters.Add("Price", _item.GetBuyAbleParams().GetPrice());
         parameters.Add("Currency", _item.GetBuyAbleParams().GetCurrencyType()); //Currency type
         GameCenterController.ReportEvent(goodsName, parameters);
         
         // The cast expects the paid item to be a CrystalsAsGoods. Its money value is both the
         // amount added and the amount shown in the award.
         var goodsCount = (_item as CrystalsAsGoods).money;
         
         Hashtable parametersCrystals = new Hashtable();
         parametersCrystals.Add("Crystals", goodsCount);
         
         AddCrystals(goodsCount);
         
         _awardMainMenuWindow.ShowAward(_crystalSprite,goodsCount,null);
         GameCenterController.ReportEvent("BUY_CRYSTALS", parametersCrystals);

         // Marks the action item as bought for good. Re-running Init lets each element's timer
         // check see the flag and hide the action row.
         if (id == _actionBuyableItem.storeID)
         {
            PlayerPrefs.SetInt("buy_action_good", 1);
            PlayerPrefs.Save();
            foreach (var elementInWindow in _donatWindowElement)
            {
               elementInWindow.Init();
            }
         }
        Hide();
      }
   }

   private void AddCrystals(int crystals)
   {
      // The crystal balance lives in parameter record (100, 0). When that record is missing, the
      // balance starts from CrystalController.DefaultValue before the purchase is added, and
      // AddObject stores the result.
      var param = DBController.Instance.GetParamData(100, 0);
      if (param == null)
      {
         param = new DBParametrData(100,0);
         param.IntValue = CrystalController.DefaultValue;
      }

      param.IntValue += crystals;
      DBController.Instance.AddObject(param);
   }
}
