/*
 * Map screen with a back button to the main menu. On the first begin of this instance only, it
 * sets each SaleAddition pack count that is above zero to 1.
 */
using UnityEngine;

public class MapUIState : UIState
{
    public override void update(float deltaTime)
    {
    }

    public void OnBackButtonClicked()
    {
        _machine.changeState<MainMenuUIState>(true);
    }

    bool sale;
    public override void begin()
    {
        base.begin();
        if (!sale) {
            sale = true;
            if (SaleAddition.NewPack > 0)
            {
                SaleAddition.NewPack = 1;
            }
            if (SaleAddition.EpicPack > 0)
            {
                SaleAddition.EpicPack = 1;
            }
        }
    }
}
