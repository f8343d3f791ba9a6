/*
 * Sale popup that shows the New and Epic packs that are still available and starts their
 * purchases. The ok flag is cleared on close, so a purchase callback that arrives after closing
 * does not try to close the state again.
 */
using UnityEngine;

public class SaleUIState : UIState
{
	public GameObject New;
	public GameObject Epic;
	bool ok;
    protected override void Awake()
    {
        base.Awake();
    }

    public override void begin()
    {
        base.begin();
		ok = true;
		New . SetActive ( SaleAddition . AliveNewPack);
		Epic . SetActive ( SaleAddition . AliveEpicPack);
    }

    public override void end()
    {
        base.end();
    }

    public void OnCloseButtonClicked()
    {
		ok = false;
        _machine.changeToPreviousState();
    }

    public void OnNewButtonClicked()
    {
		if(ok)
		SaleAddition.BuyNewPack ( val =>{
			if( val && ok ) OnCloseButtonClicked ();
		});
    }

    public void OnEpicButtonClicked()
    {
		if(ok)
		SaleAddition.BuyEpicPack( val =>{
			if( val && ok ) OnCloseButtonClicked ();
		});
    }
}
