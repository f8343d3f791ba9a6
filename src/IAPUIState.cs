/*
 * UI state for the in-app purchase screen: entering re-lays out the item grid and resets the
 * scroll view, closing returns the state machine to its previous state, and buttons open
 * third-party offer walls. A batch form redeems a typed code through TBAPlugin, hiding the form
 * and showing a progress message until the success or failure callback arrives.
 */
using UnityEngine;
using System;

public class IAPUIState : UIState
{
    public UIGrid iapGrid;
    public UIScrollView scrollView;
    public GameObject batch;
    public UILabel batchCode;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void begin()
    {
        base.begin();
        RePosition();
        SaleAddition.FirstPay();
    }

    public override void end()
    {
        base.end();
    }

    public void OnCloseButtonClicked()
    {
        _machine.changeToPreviousState();
    }

    private void RePosition()
    {
        iapGrid.Reposition();
        scrollView.ResetPosition();
    }

    public void OnTapjoyClick()
    {
        TapjoyPlugin.ShowOffers();
    }

    public void OnSponsorPayClick()
    {
        SponsorPayInit.ShowOfferWall();
    }

    public void OnAdColonyClick()
    {
        AdColonyInit.ShowV4VC(false);
    }

    #region Batch

    public void OnRedeemCode()
    {
        // Empty input is ignored and leaves the batch form open.
        if (!string.IsNullOrEmpty(batchCode.text))
        {
            batch.SetActive(false);
            UIMessage.ShowProgressing();
            TBAPlugin.RedeemCode(batchCode.text, (code, offer) =>
            {
                offer.Features.ForEach(feature =>
                {
                    // A redeemed offer may grant ad removal, set only if not already on, and
                    // diamonds, with each DIAMOND resource adding its Quantity.
                    if (feature.Reference == "REMOVEADS" && !GameController.RemoveAds)
                        GameController.RemoveAds = true;
                });

                offer.Resources.ForEach(resource =>
                {
                    if (resource.Reference == "DIAMOND")
                        GameController.PlusOrMinusPlayerDiamond(resource.Quantity);
                });

                UIMessage.HideProgressing();
                UIMessage.ShowAlert("RedeemSucceed");
            }, (code, reason, infos) =>
            {
                UIMessage.HideProgressing();

                // The failure type name doubles as the localization key for the alert text.
                string message = Localization.Get(infos.Type.ToString());
                Debug.LogError(infos.Type.ToString());
                UIMessage.ShowAlert(message);
            });
        }
        
    }

    public void OnOpenBatch()
    {
        batch.SetActive(true);
    }

    public void OnCloseBatch()
    {
        batch.SetActive(false);
    }
    #endregion

}
