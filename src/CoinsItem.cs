/*
 * Shop entry that sells coins for diamonds: on enable it shows the diamond price and the coin
 * amount that price converts to, and on click it asks for confirmation before spending diamonds
 * and granting coins.
 */
using System;
using UnityEngine;

public class CoinsItem : MonoBehaviour
{
    public UILabel PriceLabel;
    public UILabel DescriptionLabel;
    public CoinsItemModel item;

    void Awake()
    {
    }

    void OnEnable()
    {
        RefreshData();
    }

    void RefreshData()
    {
        PriceLabel.text = item.diamondPrice.ToString();
        // coinsReward is recomputed from diamondPrice on each enable, so any serialized value is
        // overwritten.
        item.coinsReward = UserDocument.ConverDiamondToCash(item.diamondPrice);
        DescriptionLabel.text = item.coinsReward + " " + Localization.Get("lb-result-coins");

    }

    void OnClick()
    {
        UIMessage.ShowConform(string.Format(Localization.Get("lb-message-purchasecoins"), item.diamondPrice, item.coinsReward), r =>
                              {
                                  if (r == UIMessage.ConformEnum.Yes)
                                  {
                                      // Coins are granted only when the diamond deduction
                                      // succeeds; otherwise the not-enough-diamonds message is
                                      // shown.
                                      if (GameController.PlusOrMinusPlayerDiamond(-item.diamondPrice))
                                          GameController.PlusOrMinusPlayerCash(item.coinsReward);
                                      else
                                          UIMessage.ShowNotEnoughDiamons();
                                  }
                              }, true);
    }
    [Serializable]
    public class CoinsItemModel
    {
        [HideInInspector]
        public int coinsReward;
        public int diamondPrice;

    }
}
