/*
 * Drives the weapon shop screen. Awake loads persisted state for the guns, items and turrets set
 * in the inspector and registers the items globally. Each tab fills a pooled grid of GunUIItem
 * rows, and selecting an entry shows stat sliders and a rotatable 3D preview. Purchases and
 * upgrades go through confirmation dialogs that charge coins or diamonds through GameController
 * and may then offer to equip. equipedGuns keeps up to three equipped guns, which StartTheGame
 * copies into GameController.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GunsUIController : MonoBehaviour {

	public List<GunModel> guns;
	public List<ItemModel> items;
	public List<TulletModel> tullets;

	public UIGrid gunsGrid;

	Transform gridTransfrom;

	GameObject itemPrefab;
	
	public GameObject UpgradeButton;

	UIButton upgradeUIButton;

	UILabel upgradeLabel;

	/// <summary>
	/// Pool of row controllers, created on demand and reused across tabs. Surplus rows are only
	/// flagged inactive, never removed. currentItemsCacheCount tracks itemsCache.Count.
	/// </summary>
	List<GunUIItem>itemsCache = new List<GunUIItem>();

	int currentItemsCacheCount = 0;

	TulletModel currentShowingGun;

    public GameObject ViewPortCamera;
	Transform viewPortCameraAnchor;
	/// <summary>
	/// Resolved lazily as the first child of ViewPortCamera. DrawWeaponModel parents each preview
	/// model here.
	/// </summary>
	Transform ViewPortCameraAnchor {
		get {
			if(viewPortCameraAnchor == null) {
				viewPortCameraAnchor = ViewPortCamera.transform.GetChild(0);
			}
			return viewPortCameraAnchor;
		}
	}

	public GameObject DragViewPortButton;

    Transform currentShowingGunModelTran;

	public UISprite[] EquipedGunsUISprite;
	/// <summary>
	/// Setting a non-null value refreshes the stat panel and setting null hides it. Consumable
	/// items bypass this and use ShowItemInfo.
	/// </summary>
	TulletModel CurrentShowingGun {
		get {
			return currentShowingGun;
		}
		set {
			currentShowingGun = value;
			if(currentShowingGun != null) {
				RefreshGunInfoUI();
			} else {
				HideGunInfoUI();
			}
		}
	}

    public FPSGunSlider DamageSlider;

	public FPSGunSlider AmmoSlider;

    public FPSGunSlider ReloadDurationSlider;


    MainMenuUIController controller;

	public UILabel ItemDescription;


	/// <summary>
	/// Init has to run before the sort and before CaculateEquipedGuns, because it loads the
	/// persisted IsPurchased, IsEquiped and level state that those steps read.
	/// </summary>
	void Awake() {
        controller = transform.root.GetComponent<MainMenuUIController>();
		gridTransfrom = gunsGrid.transform;
		scrollView = NGUITools.FindInParents<UIScrollView>(gridTransfrom);
		guns.ForEach((gun)=> {
			gun.Init();
		});
		// Sorts guns by descending price. SetShowingGuns walks the list backwards, so prices 500,
		// 100, 300 become 500, 300, 100 here and are shown as 100, 300, 500.
		guns.Sort((x, y)=> {
			return y.Price.CompareTo(x.Price);
		});
		if(GameController.GamingItems == null) {
			GameController.GamingItems = new Dictionary<string, ItemModel>();
		}
		items.ForEach((item)=> {
			item.Init();
			// For a duplicate ID, the first registered item is kept, and entries already in the
			// shared dictionary are not replaced.
			if(!GameController.GamingItems.ContainsKey(item.ID)) {
				GameController.GamingItems.Add(item.ID, item);
			}
		});
		tullets.ForEach((tullet)=> {
			tullet.Init();
		});
		upgradeLabel = UpgradeButton.GetComponentInChildren<UILabel>();
		upgradeUIButton = UpgradeButton.GetComponentInChildren<UIButton>();
		EventDelegate.Set(upgradeUIButton.onClick, UpgradeCurrentShowingGun);
		UIEventListener.Get(DragViewPortButton).onDrag = DragViewPort;    
		itemPrefab = Resources.Load<GameObject>("UI/Gun/GunUIItem");
	    HideGunInfoUI();
		CaculateEquipedGuns();
	}

	List<GunModel> equipedGuns = new List<GunModel>();

	/// <summary>
	/// Appends every gun flagged equipped, then orders them by GunType enum value. Awake is the
	/// only caller shown.
	/// </summary>
	void CaculateEquipedGuns() {
		foreach(GunModel gun in guns) {
			if(gun.IsEquiped) {
				equipedGuns.Add(gun);
			}
		}
		equipedGuns.Sort((x, y)=> {
			return x.GunType.CompareTo(y.GunType);
		});
		RefreshEquipedGunsSprite();
	}

	/// <summary>
	/// Fills at most three sprite slots, using each gun's ID as the sprite name. Slots past the
	/// equipped count keep their current sprite.
	/// </summary>
	void RefreshEquipedGunsSprite() {
		int count = equipedGuns.Count;
		count = Mathf.Min(count, 3);
		for(int i = 0; i < count; i++) {
			EquipedGunsUISprite[i].spriteName = equipedGuns[i].ID;
		}
	}

	/// <summary>
	/// The toggle's GameObject name must match a GunTypes member, or Enum.Parse throws. Only the
	/// toggle being switched on acts.
	/// </summary>
	public void SwitchGunTypesToggleChange() {
		if(UIToggle.current.value) {
			GunTypes gunType = (GunTypes)Enum.Parse(typeof(GunTypes), UIToggle.current.name);
			SetShowingGuns(gunType, false);
			PlaySwitchTween();
		}
	}

	public void SwitchToShowItemToggleChange() {
		if(UIToggle.current.value) {
			SetShowingItems();
			PlaySwitchTween();
		}
	}

	public void SwitchToShowTulletToggleChange() {
		if(UIToggle.current.value) {
			SetShowingTullets();
			PlaySwitchTween();
		}
	}

	/// <summary>
	/// Clears the selection, assigns items to rows 0, 1, 2 and so on, and flags the rest unused.
	/// The rows are redrawn later by OnItemsCacheHided after the fade-out.
	/// </summary>
	void SetShowingItems() {
		CurrentShowingGun = null;
		int index = 0;
		items.ForEach((item)=> {
			GunUIItem currentItem = GenerateGunUIItemAt(index);
			currentItem.Item = item;
			currentItem.ShouldActive = true; 
			index ++;
		});
		FlagUnUsedCachedItems(index);
	}


	void SetShowingTullets() {
		CurrentShowingGun = null;
		int index = 0;
		tullets.ForEach((item)=> {
			GunUIItem currentItem = GenerateGunUIItemAt(index);
			currentItem.Item = item;
			currentItem.ShouldActive = true; 
			index ++;
		});
		FlagUnUsedCachedItems(index);
	}
	
	/// <summary>
	/// With refreshImmediately the rows are redrawn and the grid repositioned at once, without the
	/// fade. The toggle handler passes false.
	/// </summary>
	void SetShowingGuns(GunTypes gunType, bool refreshImmediately) {
		CurrentShowingGun = null;
		int index = 0;
		for(int i = guns.Count - 1; i >= 0; i--) {
			if(guns[i].GunType == gunType) {
				GunUIItem currentItem = GenerateGunUIItemAt(index);
				currentItem.Item = guns[i];
				currentItem.ShouldActive = true;
				if(refreshImmediately) {
					currentItem.RefreshUI();
				}
				index ++;
			}
		}
		FlagUnUsedCachedItems(index);
		if(refreshImmediately) {
			gunsGrid.Reposition();
		}
	}

	/// <summary>
	/// Callers ask for indices in order from 0, so at most one new row is needed per call. For
	/// example, with 3 cached rows, index 3 creates row 3.
	/// </summary>
	GunUIItem GenerateGunUIItemAt(int index) {
		if(currentItemsCacheCount <= index) {
			CreateOneNewGunItem();
		}
		return itemsCache[index];
	}

	/// <summary>
	/// The new row is parented under the grid at unit scale. It gets a three-digit zero-padded
	/// name, so row 7 is named "007" and names sort in creation order.
	/// </summary>
	void CreateOneNewGunItem() {
		GameObject newGameObject = Instantiate(itemPrefab, new Vector3(100, 100, gridTransfrom.position.z), gridTransfrom.rotation) as GameObject;
		newGameObject.transform.parent = gridTransfrom;
		newGameObject.transform.localScale = Vector3.one;
		newGameObject.SetActive(true);
		newGameObject.name = string.Format("{0:000}", currentItemsCacheCount);
		GunUIItem newItemUIController = newGameObject.GetComponent<GunUIItem>();
		itemsCache.Add(newItemUIController);
		currentItemsCacheCount ++;
	}

	/// <summary>
	/// With 5 cached rows and 2 used, rows 2 to 4 get ShouldActive set to false.
	/// </summary>
	void FlagUnUsedCachedItems(int startIndex) {
		if(currentItemsCacheCount > startIndex) {
			for(; startIndex < currentItemsCacheCount; startIndex ++) {
				itemsCache[startIndex].ShouldActive = false;
			}
		}
	}

	UIScrollView scrollView;

	/// <summary>
	/// Fades the scroll view to alpha 0 over 0.3 seconds. A one-shot finished callback then swaps
	/// in the new contents while they are invisible.
	/// </summary>
	void PlaySwitchTween() {
		UITweener alpha = TweenAlpha.Begin(scrollView.gameObject, 0.3f, 0);
		EventDelegate.Add(alpha.onFinished, OnItemsCacheHided, true);
	}

	/// <summary>
	/// Redraws every cached row, including those flagged inactive, and repositions the grid. If
	/// nothing is selected it selects row 0, which needs at least one cached row, then fades back
	/// in.
	/// </summary>
	void OnItemsCacheHided() {
		scrollView.ResetPosition();
		itemsCache.ForEach((item)=> {
			item.RefreshUI();
		});
		gunsGrid.Reposition();
		if(CurrentShowingGun == null) {
			itemsCache[0].SetSelected();
		}
		TweenAlpha.Begin(scrollView.gameObject, 0.3f, 1);
	}

	/// <summary>
	/// GunModel derives from TulletModel, so guns and turrets both go to the stat panel. ItemModel
	/// goes to the item panel, and any other type is ignored.
	/// </summary>
	public void ShowInfo(BaseItemModel baseItem) {
		if(baseItem is GunModel || baseItem is TulletModel) {
			CurrentShowingGun = baseItem as TulletModel;
		} else if(baseItem is ItemModel){
			ShowItemInfo(baseItem as ItemModel);
		}
	}

	/// <summary>
	/// Hides the upgrade button and all sliders and shows the localized description with a preview.
	/// CurrentShowingGun is left unchanged.
	/// </summary>
	public void ShowItemInfo(ItemModel item) {
		UpgradeButton.SetActive(false);
		DamageSlider.SetActive(false);
		AmmoSlider.SetActive(false);
		ReloadDurationSlider.SetActive(false);
		ViewPortCamera.SetActive(true);
		DrawWeaponModel(item.ID);
		ItemDescription.enabled = true;
		ItemDescription.text = Localization.Get(item.Description);
	}

	/// <summary>
	/// On "Yes", PlusOrMinusPlayerCash is asked to subtract the price, and a false result leads to
	/// the not-enough-coins dialog. A gun is marked purchased. Anything else is treated as an
	/// ItemModel, and its stock rises by one, which the ItemsStock setter persists. Only guns
	/// refresh the stat panel and get the equip offer.
	/// </summary>
	public void PurchaseWithCoins(BaseItemModel baseItem, AbstractUIItem uiItem) {
		UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithCoinsConfrom"), baseItem.Price, Localization.Get(baseItem.ID)), (obj)=> {
			if(obj == UIMessage.ConformEnum.Yes) {
				if(GameController.PlusOrMinusPlayerCash(-baseItem.Price)) {
					GunModel gun = baseItem as GunModel;
					if(gun != null) {
						gun.IsPurchased = true;
					} else {
						ItemModel item = baseItem as ItemModel;
						item.ItemsStock += 1;
					}

					uiItem.RefreshUI();
					if(gun != null) {
						RefreshGunInfoUI();
						EquipedNowAfterPurchase();
					}
				} else {
					UIMessage.ShowNotEnoughCoins((con)=> {
						if((con == UIMessage.ConformEnum.Yes) && controller!= null) {
							controller.ShowIAPs(true);
						}
					});
				}
			}
		}, true);
	}

	public void PurchaseWithDiamonds(GunModel gun, GunUIItem uiItem) {
		// The diamond cost is derived from the gun's coin price.
		int diamonds = UserDocument.ConverCashToDiamond(gun.Price);
		UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithDiamonsConfrom"), diamonds, Localization.Get(gun.ID)), (obj)=> {
			if(obj == UIMessage.ConformEnum.Yes) {
				if(GameController.PlusOrMinusPlayerDiamond(-diamonds)) {
					gun.IsPurchased = true;
					uiItem.RefreshUI();
					RefreshGunInfoUI();
					EquipedNowAfterPurchase();
				}  else {
					UIMessage.ShowNotEnoughDiamons((con)=> {
						if((con == UIMessage.ConformEnum.Yes) && controller!= null) {
							controller.ShowIAPs(true);
						}
					});
				}
			}
		}, true);
	}

	/// <summary>
	/// Equips whatever CurrentShowingGun is when the player answers, which is the gun that was just
	/// bought or upgraded while it stays selected.
	/// </summary>
	void EquipedNowAfterPurchase() {
		UIMessage.ShowConform(string.Format(Localization.Get("EquipedNowAfterPurchase")), (obj)=> {
			if(obj == UIMessage.ConformEnum.Yes) {
				EquipCurrentShowingGun();
			}
		}, true);
	}


	/// <summary>
	/// After equipping, refreshes the sprites, the panel and every row so their equipped state
	/// updates.
	/// </summary>
	public void EquipCurrentShowingGun() {
		Equip(CurrentShowingGun);
		RefreshEquipedGunsSprite();
		RefreshGunInfoUI();
		itemsCache.ForEach((item)=> {
			item.RefreshUI();
		});
	}

    /// <summary>
    /// Non-gun models are ignored. The gun type picks the slot, and any type other than the three
    /// listed goes to slot 0.
    /// </summary>
    public void Equip(TulletModel tModel) {
        GunModel gModel = tModel as GunModel;
        if(gModel != null) {
            int index = 0;
            switch(gModel.GunType) {
                case GunTypes.SniperRifle: {
                    index = 0;
                }break;

                case GunTypes.SecondaryGun: {
                    index = 1;
                }break;

                case GunTypes.RPG: {
                    index = 2;
                }break;
            }

            ReplaceEquipedGunsAt(index, gModel);
        }
    }

	/// <summary>
	/// Any gun already in the slot is unequipped and removed before the new one is inserted. For
	/// example, [A, B, C] with D at index 1 unequips B and gives [A, D, C].
	/// </summary>
	void ReplaceEquipedGunsAt(int index, GunModel toReplace) {
		if(equipedGuns.Count > index) {
			equipedGuns[index].IsEquiped = false;
			equipedGuns.RemoveAt(index);
		}
		toReplace.IsEquiped = true;
		equipedGuns.Insert(index, toReplace);
	}

	/// <summary>
	/// When the level goes up, the CurrentLevel setter persists it and clears the cached stats, so
	/// RefreshGunInfoUI shows the new values. The equip offer appears only if the gun is not
	/// already equipped.
	/// </summary>
	void UpgradeCurrentShowingGun() {
		UIMessage.ShowConform(string.Format(Localization.Get("UpgradeGunConfrom"), CurrentShowingGun.CurrentUpgradePrice, Localization.Get(CurrentShowingGun.ID)), (obj)=> {
			if(obj == UIMessage.ConformEnum.Yes) {
				if(GameController.PlusOrMinusPlayerCash(-CurrentShowingGun.CurrentUpgradePrice)) {
					CurrentShowingGun.CurrentLevel += 1;
					RefreshGunInfoUI();
					if(!CurrentShowingGun.IsEquiped) {
						EquipedNowAfterPurchase();
					}
				} else {
					UIMessage.ShowNotEnoughCoins((con)=> {
						if((con == UIMessage.ConformEnum.Yes) && controller!= null) {
							controller.ShowIAPs(true);
						}
					});
				}
			}
		}, true);
	}
	
	void HideGunInfoUI() {
		UpgradeButton.SetActive(false);
		ViewPortCamera.SetActive(false);
		DamageSlider.SetActive(false);
		AmmoSlider.SetActive(false);
		ReloadDurationSlider.SetActive(false);
		ItemDescription.enabled = false;
    }

	/// <summary>
	/// The damage slider is shown for guns and turrets. The ammo and reload sliders appear only for
	/// guns. The last arguments are the slider bounds: 320 for damage, 120 for ammo and 0.6 to 5
	/// for reload.
	/// </summary>
	void RefreshGunInfoUI() {
		GunModel gun = CurrentShowingGun as GunModel;
		ItemDescription.enabled = false;
		UpgradeButton.SetActive(CurrentShowingGun.IsPurchased);

		SetLengthChangeSliderValues(DamageSlider, CurrentShowingGun.CurrentDamage, CurrentShowingGun.NextLevelDamage, CurrentShowingGun.MaxLevelDamage, 320);
		DamageSlider.SetActive(true);
		if(gun != null) {
			SetLengthChangeSliderValues(AmmoSlider, gun.CurrentMaxAmmo, gun.NextLevelMaxAmmo, gun.MaxLevelMaxAmmo , 120);
			SetLengthChangeSliderValues(ReloadDurationSlider, gun.CurrentReloadDuration, gun.NextLevelReloadDuration, gun.MaxLevelReloadDuration, 0.6f, 5);
			AmmoSlider.SetActive(true);
			ReloadDurationSlider.SetActive(true);
		}
		
		// For a purchased gun or turret at max level the upgrade button is hidden. Below max level
		// it shows the price, e.g. 12500 as "12,500".
		if(CurrentShowingGun.IsPurchased) {
			if(CurrentShowingGun.CurrentLevel < CurrentShowingGun.MaxLevel) {
				upgradeLabel.text = string.Format("{0:N0}", CurrentShowingGun.CurrentUpgradePrice);
			} else {
				UpgradeButton.SetActive(false);
			}
		}
		ViewPortCamera.SetActive(true);
	    DrawWeaponModel(currentShowingGun.ID);
	}

	/// <summary>
	/// Bar length is max-level value over slider range, and fill and sub-fill are current and next
	/// values over the max-level value. Damage current 80, next 100, max 160, slider 320 gives
	/// length 0.5, fill 0.5, sub-fill 0.625 and the label "80 &gt;&gt; 100". At max level next is
	/// 0, so the label reads "160 Max".
	/// </summary>
	void SetLengthChangeSliderValues(FPSGunSlider slider, float currentValue, float currentNextValue, float currentMaxValue, float sliderMaxValue, float sliderMinValue = 0) {
		float sliderLength = Mathf.Abs((currentMaxValue - sliderMinValue) / (sliderMaxValue - sliderMinValue));
		slider.SetSliderLength(sliderLength);
		
		float sliderValue = Mathf.Abs((currentValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
		slider.SetSliderValue(sliderValue);
		
		float subSliderValue = Mathf.Abs((currentNextValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
		slider.SetSubSliderValue(subSliderValue);
		
		string labelText;
		if(currentNextValue == 0) {
			labelText = string.Format("{0:0.#} Max",currentValue);
		} else {
			labelText = string.Format("{0:0.#} >> {1:0.#}",currentValue, currentNextValue);
		}
		slider.SetLabelText(labelText);
	}

    /// <summary>
    /// Destroys the previous preview and unloads unused assets. It then loads the prefab "Items/"
    /// plus the ID from Resources and places it under the anchor at unit scale. Guns and items
    /// share this folder.
    /// </summary>
    void DrawWeaponModel(string id) {
        if(currentShowingGunModelTran != null) {
            Destroy(currentShowingGunModelTran.gameObject);
        }
        currentShowingGunModelTran = null;

        Resources.UnloadUnusedAssets ();

        GameObject wp = Resources.Load("Items/" + id) as GameObject;

        GameObject newModel = Instantiate(wp, ViewPortCameraAnchor.position, ViewPortCameraAnchor.rotation) as GameObject;

        currentShowingGunModelTran = newModel.transform;
		currentShowingGunModelTran.parent = ViewPortCameraAnchor;
        currentShowingGunModelTran.localScale = Vector3.one;
    }

    /// <summary>
    /// Rotates the preview around its local Y axis. For example, a horizontal drag of 10 at a
    /// deltaTime of 0.02 turns it 6 degrees. A preview model must already exist.
    /// </summary>
    void DragViewPort(GameObject o, Vector2 delta) {
        float moveDis = delta.x;
        Vector3 euler = currentShowingGunModelTran.localEulerAngles;
        euler.y += moveDis * Time.deltaTime * 30;
        currentShowingGunModelTran.localEulerAngles = euler;
    }

	/// <summary>
	/// Wraps up to three equipped guns in GunModelGaming for GameController. Slots past the
	/// equipped count are left unchanged.
	/// </summary>
	void SetCurrentUsingGuns() {
        int count = equipedGuns.Count;
        count = Mathf.Min(count, 3);
        for(int i = 0; i < count; i++) {
            GameController.GunsUsing[i] = new GunModelGaming(equipedGuns[i]);
        }
    }

    /// <summary>
    /// Only the first turret in the list is used in play.
    /// </summary>
    void SetCurrentUsingTullet() {
        if(tullets != null && tullets.Count > 0) {
            GameController.TulletUsing = new TulletModelGaming(tullets[0]);
        }
    }

	/// <summary>
	/// The guns and turret must be set before GameController.StartTheGame runs.
	/// </summary>
	public void StartTheGame() {
        SetCurrentUsingGuns();
        SetCurrentUsingTullet();
		GameController.StartTheGame();
	}

	void OnDestroy() {
		itemPrefab = null;
		itemsCache.Clear();
	}
}
