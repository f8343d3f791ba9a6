/*
 * Reacts to store results for the product list by laying out the grid again and granting
 * purchases. Double coins and ad removal set game flags and hide their item. Any other item adds
 * diamonds taken from its title, doubled until the first paid purchase.
 */
using UnityEngine;
using IAP;

public class IAPItems : IAPItemsBase
{
    public UIGrid iapGrid;
	public UIScrollView scrollView;
    
	protected override void Awake()
	{
		base.Awake();
	}
    protected override void OnDestory()
    {
        base.OnDestory();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

    }
    protected override void QueryInventoryFinished(bool success, string error)
    {
        RePosition();
    }
    protected override void PurchaseFinished(bool success, string error, IAPItemBase item)
    {
        UIMessage.HideProgressing();
        if (success)
        {
            // Reward is granted only after the alert's callback runs.
            UIMessage.ShowAlert(string.Format(Localization.Get("IAPPurcahseSucceed"), item.Info.Details.Title), () =>
            {
                OnPurchased(item);
            }, true);
		}
		else
		{
            UIMessage.ShowAlert("IAPPurchaseFailed", null, false);
        }
    }
    protected override void RestoreFinished(bool success, string error)
    {

        UIMessage.HideProgressing();
        UIMessage.ShowDropDownMessage(success ? "msg-restore-succeed" : "msg-restore-failed");
    }

    /// <summary>
    /// Restored items are granted exactly like new purchases.
    /// </summary>
    protected override void TransactionRestored(IAPItemBase item)
    {
        OnPurchased(item);
    }

    //购买成功后的内容----begin
    private void OnPurchased(IAPItemBase item)
    {
        if (item.SKU == IAPSKU.DoubleCoins)
        {
            GameController.DoubleCoins = true;
            item.gameObject.SetActive(false);
        }
        else if (item.SKU == IAPSKU.RemoveAds)
        {
            GameController.RemoveAds = true;
            item.gameObject.SetActive(false);

        }
        else
        {
            // Example: if Utils.GetNumbricInString returns 100 from the title, the first grant is
            // 200 while SaleAddition.IsPaid is false, and every later one is 100, since the flag
            // is set right after.
            var value = Utils.GetNumbricInString(item.Info.Details.Title) * (SaleAddition.IsPaid ? 1 : 2);
            GameController.PlusOrMinusPlayerDiamond(value);
            SaleAddition.IsPaid = true;//【购买后,赠送一次数据并标记记录】

        }
        RePosition();
    }
    //END----
    void RePosition()
    {
        iapGrid.Reposition();
		scrollView.ResetPosition();
    }
}
