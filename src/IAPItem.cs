/*
 * Shows one product's price and description when its IAPInfo is assigned, and starts its purchase
 * on click, showing progress only if the purchase began.
 */
using UnityEngine;
using IAP;

public class IAPItem : IAPItemBase
{
    public UILabel PriceLabel;
    public UILabel DescriptionLabel;
    public override IAPInfo Info
    {
        get
        {
            return base.Info;
        }
        set
        {
            base.Info = value;
            if (PriceLabel)
                PriceLabel.text = value.Details.Price;
            if (DescriptionLabel)
                DescriptionLabel.text = value.Details.Description;
        }
    }
    

    void OnClick()
    {
        if (Purchase())
        {
            UIMessage.ShowProgressing();
        }
    }
}
