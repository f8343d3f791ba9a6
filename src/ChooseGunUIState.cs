/*
 * Runs a weapon-selection screen. A single scrollable grid shows the guns of one type, the items
 * or the tullets, and it reuses a pool of GunUIItem widgets that only grows. Picking an entry
 * fills stat sliders and spins a 3D model in front of a viewport camera. Awake sets up the models,
 * the pool, the event hooks and the equipped list; begin and the toggle handlers refill the grid,
 * then PlaySwitchTween fades it out, and only when that fade ends does PrepareData refresh the
 * widgets, position the scroll and select an entry. Purchases and upgrades charge cash or diamonds
 * after a confirmation dialog and then offer to equip, and StartTheGame copies the loadout into
 * GameController before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ChooseGunUIState : UIState
{
    /// <summary>
    /// Sorted by descending Price in Awake; SetShowingGuns reads it from the end, so the grid lists
    /// each type from cheapest to dearest.
    /// </summary>
    public List<GunModel> guns;
    /// <summary>
    /// Each item is also registered by ID in the shared GameController.GamingItems dictionary
    /// during Awake.
    /// </summary>
    public List<ItemModel> items;
    public List<TulletModel> tullets;

    /// <summary>
    /// The widgets already under this grid form the starting pool, and new widgets are parented
    /// under the same transform.
    /// </summary>
    public UIGrid gunsGrid;
    private Transform gridTransfrom;
    private GameObject itemPrefab;

    //Bottom Left Toggles
    public UIToggle SniperRiftToggle;

    //Right Bottom Button
    public GameObject UpgradeButton;
    private UIButton upgradeUIButton;
    private UILabel upgradeLabel;

    //Items Cache
    private List<GunUIItem> itemsCache = new List<GunUIItem>();
    /// <summary>
    /// Kept equal to itemsCache.Count and used as the pool size by GenerateGunUIItemAt and
    /// FlagUnUsedCachedItems, so it must grow with every widget added.
    /// </summary>
    private int currentItemsCacheCount;

    //Viewport Camera
    private TulletModel currentShowingGun;
    public GameObject ViewPortCamera;
    private Transform viewPortCameraAnchor;
    public GameObject DragViewPortButton;
    /// <summary>
    /// The one model currently spawned under the viewport anchor; DrawWeaponModel destroys it
    /// before loading the next, and DragViewPort rotates it.
    /// </summary>
    private Transform currentShowingGunModelTran;

    //Equiped Guns
    private List<GunModel> equipedGuns = new List<GunModel>();
    private List<GameObject> adrenoGunModels = new List<GameObject>();
    /// <summary>
    /// Needs at least three slots, one per equipped position after CaculateEquipedGuns has sorted
    /// the list.
    /// </summary>
    public UISprite[] EquipedGunsUISprite;

    //Gun Info
    public FPSGunSlider DamageSlider;
    public FPSGunSlider AmmoSlider;
    public FPSGunSlider ReloadDurationSlider;
    public UILabel ItemDescription;
    public UILabel ItemLevel;
    public UILabel ItemName;

    //for Toturial
    public ToturialBase toturial;

    /// <summary>
    /// Found in Awake among the grid's parents; its panel alpha and its tweens hide the grid while
    /// it is refilled.
    /// </summary>
    private UIScrollView scrollView;

    /// <summary>
    /// The panel alpha is forced to 0 so the grid stays invisible until the fade-in after
    /// PrepareData. In NGUI, setting a toggle to a new value raises its change event, but setting
    /// it to the value it already has does not. So when the sniper toggle is already on, the grid
    /// is filled and the tween played here directly.
    /// </summary>
    public override void begin()
    {
        base.begin();

        scrollView.panel.alpha = 0;
        if (SniperRiftToggle.value)
        {
            SetShowingGuns(GunTypes.SniperRifle);
            PlaySwitchTween();
        }
        else
        {
            SniperRiftToggle.value = true;
        }

        if (toturial != null)
            toturial.Machine.changeState<ToturialShowState>();

        //Opti for Adreno
        string graphicsDeviceName = SystemInfo.graphicsDeviceName;
        Debug.Log("GPU: " + graphicsDeviceName);
        // The pattern captures the first run of digits in the device name; for a name ending in
        // 225 the version is 225, which is below 300, so the model list is rebuilt.
        if (graphicsDeviceName.Contains("Adreno"))
        {
            Regex regex = new Regex(@".*?(\d+)",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);
            Match match = regex.Match(graphicsDeviceName);
            if (match.Success)
            {
                string version = match.Groups[1].ToString();
                int versionNumber = int.Parse(version);
                Debug.Log("Adreno version: " + versionNumber);
                if (versionNumber < 300)
                {
                    // Each equipped gun's model is instantiated and left inactive, replacing those of
                    // the previous entry; the loaded asset is not null-checked, so a missing
                    // resource would make Instantiate fail.
                    adrenoGunModels.ForEach(go => Destroy(go));
                    adrenoGunModels.Clear();
                    equipedGuns.ForEach(gun =>
                    {
                        GameObject gunModel = Resources.Load("Guns/" + gun.ID) as GameObject;
                        GameObject fgo = Instantiate(gunModel) as GameObject;
                        if (fgo != null)
                        {
                            Debug.Log(fgo.name);
                            fgo.SetActive(false);
                            adrenoGunModels.Add(fgo);
                        }
                    });
                }
            }
        }


        //Check Sales
        SaleAddition.BuyP90();

        //Remove Upgreades Items
        VersionUpgradeFix.RemoveItemsUpgreadeFix();
    }

    /// <summary>
    /// Lazily caches the first child of the viewport camera, where each displayed model is placed
    /// and parented.
    /// </summary>
    private Transform
        ViewPortCameraAnchor
    {
        get
        {
            if (viewPortCameraAnchor == null)
                viewPortCameraAnchor = ViewPortCamera.transform.GetChild(0);
            return viewPortCameraAnchor;
        }
    }

    /// <summary>
    /// Assigning this property refreshes or hides the info panel. ShowInfo writes the field
    /// directly when it only needs to clear the selection without hiding the panel.
    /// </summary>
    private TulletModel
        CurrentShowingGun
    {
        get
        {
            return currentShowingGun;
        }
        set
        {
            currentShowingGun = value;
            if (currentShowingGun != null)
            {
                RefreshGunInfoUI();
            }
            else
            {
                HideGunInfoUI();
            }
        }
    }

    /// <summary>
    /// Sets up the pool, the models and the hooks once, before any begin. HideGunInfoUI runs here
    /// so nothing is shown before the first selection.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //Guns grid init
        gridTransfrom = gunsGrid.transform;
        //Init items cache
        itemsCache.AddRange(gunsGrid.GetComponentsInChildren<GunUIItem>());
        // CreateOneNewGunItem names widgets by zero-padded index, so sorting by name restores
        // index order for the widgets already in the grid.
        itemsCache.Sort((x, y) => x.name.CompareTo(y.name));
        currentItemsCacheCount = itemsCache.Count;

        scrollView = NGUITools.FindInParents<UIScrollView>(gridTransfrom);

        //Guns init
        guns.ForEach(gun =>
        {
            gun.Init();
        });
        // Descending price: prices 500 and 1000 become [1000, 500], and SetShowingGuns, walking
        // backwards, shows 500 first.
        guns.Sort((x, y) => y.Price.CompareTo(x.Price));

        //items init
        if (GameController.GamingItems == null)
        {
            GameController.GamingItems = new Dictionary<string, ItemModel>();
        }

        items.ForEach(item =>
        {
            item.Init();
            if (!GameController.GamingItems.ContainsKey(item.ID))
            {
                GameController.GamingItems.Add(item.ID, item);
            }
        });

        //Tullets init
        tullets.ForEach(tullet => tullet.Init());

        //Upgrade Button 
        upgradeLabel = UpgradeButton.GetComponentInChildren<UILabel>();
        upgradeUIButton = UpgradeButton.GetComponentInChildren<UIButton>();
        EventDelegate.Set(upgradeUIButton.onClick, UpgradeCurrentShowingGun);

        //Viewport camera drag
        UIEventListener.Get(DragViewPortButton).onDrag = DragViewPort;

        //item prefab
        itemPrefab = Resources.Load<GameObject>("UI/Gun/GunUIItem");

        HideGunInfoUI();

        //Equiped guns
        CaculateEquipedGuns();

        //Clear Sales
        SaleAddition.RefreshGuns += new System.Action(SaleAddition_RefreshGuns);
        SaleAddition.RefreshItems += new System.Action(SaleAddition_RefreshItems);
    }

    void SaleAddition_RefreshGuns()
    {
        guns.ForEach(gun =>
        {
            gun.Init();
        });
    }

    void SaleAddition_RefreshItems()
    {
        items.ForEach(item =>
        {
            item.Init();
        });
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Caculates the equiped guns.
    /// </summary>
    private void CaculateEquipedGuns()
    {
        // Rebuilds the list from the IsEquiped flags. The sort by GunType fixes which position
        // each type occupies, and Equip and the sprite slots address the list by those positions.
        equipedGuns.Clear();
        foreach (GunModel gun in guns)
        {
            if (gun.IsEquiped)
                equipedGuns.Add(gun);
        }
        equipedGuns.Sort((x, y) => x.GunType.CompareTo(y.GunType));

        RefreshEquipedGunsSprite();
    }

    /// <summary>
    /// Refreshs the equiped guns sprite.
    /// </summary>
    private void RefreshEquipedGunsSprite()
    {
        // At most three sprite slots are written; with fewer equipped guns the remaining slots
        // keep whatever sprite they showed before.
        int gunAmounts = equipedGuns.Count;
        gunAmounts = Mathf.Min(gunAmounts, 3);
        for (int i = 0; i < gunAmounts; i++)
        {
            EquipedGunsUISprite[i].spriteName = equipedGuns[i].ID;
            EquipedGunsUISprite[i].MakePixelPerfect();
        }
    }

    ///////////////////////////////////////////////////
    //Event Handlers
    //////////////////////////////////////////////////

    /// <summary>
    /// Switchs the gun types toggle change.
    /// </summary>
    public void SwitchGunTypesToggleChange()
    {
        // Toggle groups raise change events both for the toggle going off and for the one going
        // on, so only the one turning on triggers a refill. The isActived check ignores changes
        // while this state is not active. The toggle's GameObject name must match a GunTypes
        // member exactly, or Enum.Parse throws.
        if (isActived && UIToggle.current.value)
        {
            GunTypes gunType = (GunTypes)System.Enum.Parse(typeof(GunTypes), UIToggle.current.name);
            SetShowingGuns(gunType);
            PlaySwitchTween();
        }
    }
   
    public void SwitchToShowItemToggleChange()
    {
        if (isActived && UIToggle.current.value)
        {
            SetShowingItems();
            PlaySwitchTween();
        }
    }

    public void SwitchToShowTulletToggleChange()
    {
        if (isActived && UIToggle.current.value)
        {
            SetShowingTullets();
            PlaySwitchTween();
        }
    }

    /// <summary>
    /// The three SetShowing methods share one pattern: clear the selection, fill widgets from index
    /// 0 upward, then flag the unused rest of the pool inactive. The counter is captured by the
    /// lambda.
    /// </summary>
    private void SetShowingItems()
    {
        CurrentShowingGun = null;
        int i = 0;
        items.ForEach(item =>
        {
            GunUIItem g = GenerateGunUIItemAt(i);
            g.Item = item;
            g.ShouldActive = true;
            i++;
        });
        FlagUnUsedCachedItems(i);
    }

    /// <summary>
    /// Sets the showing tullets.
    /// </summary>
    private void SetShowingTullets()
    {
        CurrentShowingGun = null;
        int i = 0;
        tullets.ForEach(item =>
        {
            GunUIItem g = GenerateGunUIItemAt(i);
            g.Item = item;
            g.ShouldActive = true;
            i++;
        });
        FlagUnUsedCachedItems(i);
    }

    /// <summary>
    /// Sets the showing guns.
    /// </summary>
    /// <param name="gunType">Gun type.</param>
    private void SetShowingGuns(GunTypes gunType)
    {
        CurrentShowingGun = null;
        int i = 0;
        // Walks backwards over the price-sorted list, so the cheapest gun of the type takes index
        // 0.
        for (int j = guns.Count - 1; j >= 0; j--)
        {
            if (guns[j].GunType == gunType)
            {
                GunUIItem g = GenerateGunUIItemAt(i);
                g.Item = guns[j];
                g.ShouldActive = true;
                i++;
            }
        }
        FlagUnUsedCachedItems(i);
    }

    /// <summary>
    /// Generates the gun user interface item at.
    /// </summary>
    /// <returns>The gun user interface item at.</returns>
    /// <param name="index">Index.</param>
    private GunUIItem GenerateGunUIItemAt(int index)
    {
        // Indexes arrive in order from 0 with no gaps, so when the index equals the pool size,
        // creating one widget is enough to make it valid.
        if (currentItemsCacheCount <= index)
        {
            CreateOneNewGunItem();
        }
        return itemsCache[index];
    }

    /// <summary>
    /// Creates the one new gun item.
    /// </summary>
    private void CreateOneNewGunItem()
    {
        // The widget is spawned at the grid's position, reparented and reset to unit scale. Its
        // name is the pool index padded to three digits, for example 12 becomes "012", which keeps
        // Awake's name sort in index order.
        GameObject go = Instantiate(itemPrefab, new Vector3(gridTransfrom.position.x, gridTransfrom.position.y, gridTransfrom.position.z), gridTransfrom.rotation) as GameObject;
        go.transform.parent = gridTransfrom;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        go.name = string.Format("{0:000}", currentItemsCacheCount);

        GunUIItem gunUIItem = go.GetComponent<GunUIItem>();
        gunUIItem.controller = this;
        itemsCache.Add(gunUIItem);

        currentItemsCacheCount++;
    }

    /// <summary>
    /// Flags the un used cached items.
    /// </summary>
    /// <param name="startIndex">Start index.</param>
    private void FlagUnUsedCachedItems(int startIndex)
    {
        // For example, with a pool of 10 and 6 entries filled, indexes 6 to 9 are flagged.
        // PrepareData later reads these flags when counting active entries.
        if (currentItemsCacheCount > startIndex)
        {
            for (; startIndex < currentItemsCacheCount; startIndex++)
            {
                itemsCache[startIndex].ShouldActive = false;
            }
        }
    }


    /// <summary>
    /// Plays the switch tween.
    /// </summary>
    private void PlaySwitchTween()
    {
        // Fades the grid to 0 over half a second. The finish handler is added as one-shot, so each
        // switch runs OnItemsCacheHided once.
        UITweener ut = TweenAlpha.Begin(scrollView.gameObject, 0.5f, 0);
        EventDelegate.Add(ut.onFinished, OnItemsCacheHided, true);
    }

    /// <summary>
    /// Prepares the data.
    /// </summary>
    private IEnumerator PrepareData()
    {
        // Yields one frame, then refreshes every widget from the last to the first. Because of
        // that order, equipedIndex ends at the lowest index holding the shown item. Worked
        // example: 10 active entries with the shown item at index 5 give activedCount 6 and
        // equipedIndex 4, so the drag amount is 4 / 6, about 0.67.
        yield return 0;
        int activedCount = 0;
        int equipedIndex = 0;
        for (int i = itemsCache.Count - 1; i >= 0; i--)
        {
            itemsCache[i].RefreshUI();
            if (itemsCache[i].ShouldActive) activedCount++;
            if (CurrentShowingGun != null && CurrentShowingGun == itemsCache[i].Item)
                equipedIndex = i;
        }
        // Four entries fit in view, so the scroll range covers count minus 4; with 4 or fewer
        // there is nothing to scroll and the amount is 0.
        activedCount -= 4;
        if (equipedIndex > 0) equipedIndex--;
        scrollView.UpdatePosition();
        scrollView.ResetPosition();
        scrollView.SetDragAmount(activedCount > 0 ? Mathf.Clamp01(((float)equipedIndex / (float)activedCount)) : 0f, 0.5f, false);
        if (CurrentShowingGun == null)
        {
            // With no item shown, which is the case after any SetShowing call, the first widget is
            // selected.
            itemsCache[0].SetSelected();
        }
    }

    /// <summary>
    /// Raises the items cache hided event.
    /// </summary>
    private void OnItemsCacheHided()
    {
        // Stopping by name before starting by name leaves at most one PrepareData running when
        // switches overlap; Unity's StopCoroutine(string) only stops coroutines started with a
        // string. The grid and the drag area then fade back to full alpha.
        StopCoroutine("PrepareData");
        StartCoroutine("PrepareData");
        TweenAlpha.Begin(scrollView.gameObject, 0.5f, 1f);
        TweenAlpha.Begin(DragViewPortButton, 0.5f, 1f);
    }

    /// <summary>
    /// Shows the info.
    /// </summary>
    /// <param name="baseItem">Base item.</param>
    public void ShowInfo(BaseItemModel
        baseItem)
    {
        // A TulletModel goes through the property and gets the full stats panel. Otherwise the
        // field is cleared directly, which skips HideGunInfoUI, and an ItemModel gets the reduced
        // panel from ShowItemInfo.
        TulletModel item = baseItem as TulletModel;
        if (item != null)
        {
            CurrentShowingGun = item;
        }
        else
        {
            ItemModel itemModel = baseItem as ItemModel;
            currentShowingGun = null;

            if (itemModel != null)
            {
                ShowItemInfo(itemModel);
            }
        }
    }

    /// <summary>
    /// Shows the item info.
    /// </summary>
    /// <param name="item">Item.</param>
    public void ShowItemInfo(ItemModel item)
    {
        // Items show no upgrade button and no sliders, only a localized description, a name and
        // the model.
        UpgradeButton.SetActive(false);
        DamageSlider.SetActive(false);
        AmmoSlider.SetActive(false);
        ReloadDurationSlider.SetActive(false);

        ViewPortCamera.SetActive(true);
        DrawWeaponModel(item.ID);

        ItemDescription.enabled = true;
        ItemDescription.text = Localization.Get(item.Description);
        ItemName.text = Localization.Get(item.ID);
    }

    /// <summary>
    /// Purchases the current showing gun.
    /// </summary>
    /// <param name="baseItem">Base item.</param>
    /// <param name="uiItem">User interface item.</param>
    public void PurchaseWithCoins(BaseItemModel baseItem, AbstractUIItem uiItem)
    {
        // Charges coins after confirmation. A false return from PlusOrMinusPlayerCash is treated
        // as not enough coins, and a second dialog can then open the IAP state. A gun becomes
        // purchased and the purchased-gun count is recomputed, while any other item gains one unit
        // of stock. For guns the info panel is refreshed and an equip offer follows.
        UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithCoinsConfrom"), baseItem.Price, Localization.Get(baseItem.ID)), (obj) =>
        {
            if (obj == UIMessage.ConformEnum.Yes)
            {
                if (GameController.PlusOrMinusPlayerCash(-baseItem.Price))
                {
                    GunModel gun = baseItem as GunModel;
                    if (gun != null)
                    {
                        gun.IsPurchased = true;
                        CaculatePurchasedGunsCount();
                    }
                    else
                    {
                        ItemModel item = baseItem as ItemModel;
                        item.ItemsStock += 1;
                    }
                    uiItem.RefreshUI();
                    if (gun != null)
                    {
                        RefreshGunInfoUI();
                        EquipedNowAfterPurchase();
                    }
                }
                else
                {
                    UIMessage.ShowNotEnoughCoins((con) =>
                    {
                        if (con == UIMessage.ConformEnum.Yes)
                            _machine.changeState<IAPUIState>(false);
                    });
                }
            }

        });
    }

    /// <summary>
    /// Purchases the current showing gun with diamonds.
    /// </summary>
    /// <param name="gun">Gun.</param>
    /// <param name="uiItem">User interface item.</param>
    public void PurchaseWithDiamonds(GunModel gun, GunUIItem uiItem)
    {
        // The diamond price is derived from the gun's cash price by
        // UserDocument.ConverCashToDiamond.
        int diamonds = UserDocument.ConverCashToDiamond(gun.Price);
        UIMessage.ShowConform(string.Format(Localization.Get("PurchaseGunWithDiamonsConfrom"), diamonds, Localization.Get(gun.ID)), (obj) =>
        {
            if (obj == UIMessage.ConformEnum.Yes)
            {
                if (GameController.PlusOrMinusPlayerDiamond(-diamonds))
                {
                    gun.IsPurchased = true;
                    CaculatePurchasedGunsCount();
                    uiItem.RefreshUI();
                    RefreshGunInfoUI();
                    EquipedNowAfterPurchase();
                }
                else
                {
                    UIMessage.ShowNotEnoughDiamons((con) =>
                    {
                        if (con == UIMessage.ConformEnum.Yes)
                            _machine.changeState<IAPUIState>(false);
                    });
                }
            }

        });
    }

    /// <summary>
    /// Recounts purchased guns across the whole list on every call instead of incrementing a
    /// counter.
    /// </summary>
    private void CaculatePurchasedGunsCount()
    {
        int count = 0;
        guns.ForEach(g =>
        {
            if (g.IsPurchased)
                count++;
        });

        PlayerInfo.PurchasedGuns = count;
    }

    private void EquipedNowAfterPurchase()
    {
        UIMessage.ShowConform(string.Format(Localization.Get("EquipedNowAfterPurchase")), obj =>
        {
            if (obj == UIMessage.ConformEnum.Yes)
            {
                EquipCurrentShowingGun();
            }
        });
    }

    /// <summary>
    /// Equips the current showing gun.
    /// </summary>
    public void EquipCurrentShowingGun()
    {
        // Every widget is refreshed because equipping a gun unequips the gun that held the same
        // slot.
        Equip(CurrentShowingGun);
        RefreshEquipedGunsSprite();
        RefreshGunInfoUI();
        itemsCache.ForEach(item =>
        {
            item.RefreshUI();
        });
    }

    /// <summary>
    /// Only GunModel instances are equipped. Sniper rifles map to slot 0, secondary guns to 1 and
    /// RPGs to 2, and any other type falls to slot 0.
    /// </summary>
    public void Equip(TulletModel tModel)
    {
        GunModel gmodel = tModel as GunModel;
        if (gmodel != null)
        {
            int index = 0;
            switch (gmodel.GunType)
            {
                case GunTypes.SniperRifle:
                    index = 0;
                    break;
                case GunTypes.SecondaryGun:
                    index = 1;
                    break;
                case GunTypes.RPG:
                    index = 2;
                    break;
            }
            ReplaceEquipedGunsAt(index, gmodel);
        }
    }

    /// <summary>
    /// Replaces the equiped guns at.
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="toReplace">Gun.</param>
    private void ReplaceEquipedGunsAt(int index, GunModel toReplace)
    {
        // Worked example: with [A sniper, B secondary], equipping RPG C at 2 leaves Count at 2, so
        // C is simply inserted, giving [A, B, C]. Equipping sniper D at 0 clears A's flag, removes
        // A and inserts D, giving [D, B, C].
        if (equipedGuns.Count > index)
        {
            equipedGuns[index].IsEquiped = false;
            equipedGuns.RemoveAt(index);
        }
        toReplace.IsEquiped = true;
        equipedGuns.Insert(index, toReplace);
    }

    private void UpgradeCurrentShowingGun()
    {
        // The upgrade price is read again inside the callback and charged. The level is then
        // raised, so RefreshGunInfoUI shows the next upgrade price, and an equip offer follows
        // only for a gun that is not equipped yet.
        UIMessage.ShowConform(string.Format(Localization.Get("UpgradeGunConfrom"), CurrentShowingGun.CurrentUpgradePrice, Localization.Get(CurrentShowingGun.ID)), (obj) =>
        {
            if (obj == UIMessage.ConformEnum.Yes)
            {
                if (GameController.PlusOrMinusPlayerCash(-CurrentShowingGun.CurrentUpgradePrice))
                {
                    CurrentShowingGun.CurrentLevel += 1;
                    RefreshGunInfoUI();
                    if (!CurrentShowingGun.IsEquiped)
                    {
                        EquipedNowAfterPurchase();
                    }

                }
                else
                {
                    UIMessage.ShowNotEnoughCoins((con) =>
                    {
                        if (con == UIMessage.ConformEnum.Yes)
                            _machine.changeState<IAPUIState>(false);
                    });
                }
            }
        });
    }

    /// <summary>
    /// Hides the viewport camera.
    /// </summary>
    private void HideGunInfoUI()
    {
        // Used when the selection is cleared. The drag area fades out rather than being disabled.
        UpgradeButton.SetActive(false);
        ViewPortCamera.SetActive(false);
        DamageSlider.SetActive(false);
        AmmoSlider.SetActive(false);
        ReloadDurationSlider.SetActive(false);
        ItemDescription.enabled = false;
        TweenAlpha.Begin(DragViewPortButton, 0.5f, 0f);
    }

    /// <summary>
    /// Refreshs the gun info user interface.
    /// </summary>
    private void RefreshGunInfoUI()
    {
        // Damage is shown for every tullet, while ammo and reload are shown only for a GunModel.
        // The upgrade button is visible only for purchased entries and is hidden again at max
        // level. Its label formats the price with group separators, for example 12500 as 12,500 in
        // an English culture.
        GunModel model = CurrentShowingGun as GunModel;

        ItemDescription.enabled = false;

        //Damage,Ammo and Reload Duration
        UpgradeButton.SetActive(CurrentShowingGun.IsPurchased);

        SetLengthChangeSliderValues(DamageSlider,
            currentValue: CurrentShowingGun.CurrentDamage,
            currentNextValue: CurrentShowingGun.NextLevelDamage,
            currentMaxValue: CurrentShowingGun.MaxLevelDamage,
            sliderMaxValue: 320);

        DamageSlider.SetActive(true);

        if (model != null)
        {
            SetLengthChangeSliderValues(AmmoSlider,
                currentValue: model.CurrentMaxAmmo,
                currentNextValue: model.NextLevelMaxAmmo,
                currentMaxValue: model.MaxLevelMaxAmmo,
                sliderMaxValue: 120);

            // The reload range runs from 5 down to 0.6, so a shorter reload draws a longer bar. A
            // max-level reload of 1.5 gives a length of |(1.5 - 5) / (0.6 - 5)| = 3.5 / 4.4, about
            // 0.80.
            SetLengthChangeSliderValues(ReloadDurationSlider,
                currentValue: model.CurrentReloadDuration,
                currentNextValue: model.NextLevelReloadDuration,
                currentMaxValue: model.MaxLevelReloadDuration,
                sliderMinValue: 5,
                sliderMaxValue: 0.6f);

            AmmoSlider.SetActive(true);
            ReloadDurationSlider.SetActive(true);

            ItemName.text = Localization.Get(CurrentShowingGun.ID);
        }
        else
        {
            ItemName.text = Localization.Get(CurrentShowingGun.ID);
        }

        //Upgrade Button
        if (CurrentShowingGun.IsPurchased)
        {
            if (CurrentShowingGun.CurrentLevel < CurrentShowingGun.MaxLevel)
            {
                upgradeLabel.text = string.Format("{0:N0}", CurrentShowingGun.CurrentUpgradePrice);
            }
            else
            {
                UpgradeButton.SetActive(false);
            }
        }

        ViewPortCamera.SetActive(true);
        DrawWeaponModel(currentShowingGun.ID);
    }

    /// <summary>
    /// Sets the length change slider values.
    /// </summary>
    /// <param name="slider">Slider.</param>
    /// <param name="currentValue">Current value.</param>
    /// <param name="currentNextValue">Current next value.</param>
    /// <param name="currentMaxValue">Current max value.</param>
    /// <param name="sliderMaxValue">Slider max value.</param>
    private void SetLengthChangeSliderValues(FPSGunSlider slider, float currentValue, float currentNextValue, float currentMaxValue, float sliderMaxValue, float sliderMinValue = 0)
    {
        // The bar length is the max-level value's share of the slider range; the fill and the
        // sub-fill are the current and next values relative to the max-level value. Example:
        // current 80, next 100, max-level 200 and slider max 320 give length 0.625, fill 0.4 and
        // sub-fill 0.5. Abs keeps reversed ranges positive.
        float sliderLength = Mathf.Abs((currentMaxValue - sliderMinValue) / (sliderMaxValue - sliderMinValue));
        float sliderValue = Mathf.Abs((currentValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
        slider.SetSliderLength(sliderLength);
        slider.SetSliderValue(sliderValue);

        float subSliderValue = Mathf.Abs((currentNextValue - sliderMinValue) / (currentMaxValue - sliderMinValue));
        slider.SetSubSliderValue(subSliderValue);

        string text;
        // A next value of 0 is taken to mean max level, so the label shows the current value
        // followed by Max inside NGUI color markup instead of an arrow to the next value.
        if (currentNextValue == 0)
        {
            text = string.Format("{0:0.#} [FFD701]Max[-]", currentValue);
        }
        else
        {
            text = string.Format("{0:0.#} >> [FFD701]{1:0.#}[-]", currentValue, currentNextValue);
        }
        slider.SetLabelText(text);
    }

    /// <summary>
    /// Draws the weapon model.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void DrawWeaponModel(string id)
    {
        //Clear Last Gun
        if (currentShowingGunModelTran != null)
        {
            // The previous model is destroyed before unused assets are unloaded, so its asset can
            // be freed. Guns and items both load from the Items resource folder.
            Destroy(currentShowingGunModelTran.gameObject);
        }
        currentShowingGunModelTran = null;
        Resources.UnloadUnusedAssets();

        GameObject gunModel = Resources.Load("Items/" + id) as GameObject;

        // The model is spawned at the anchor, then parented and reset to unit scale so it follows
        // the viewport camera.
        GameObject fgo = Instantiate(gunModel, ViewPortCameraAnchor.position, ViewPortCameraAnchor.rotation) as GameObject;
        vp_Layer.Set(fgo, 31, true);
        currentShowingGunModelTran = fgo.transform;
        currentShowingGunModelTran.parent = ViewPortCameraAnchor;
        currentShowingGunModelTran.localScale = Vector3.one;
    }

    /// <summary>
    /// Drags the view port.
    /// </summary>
    /// <param name="o">O.</param>
    /// <param name="delta">Delta.</param>
    private void DragViewPort(GameObject o, Vector2 delta)
    {
        // A horizontal drag turns the model about its local Y axis. Dragging 10 pixels right in a
        // 1/60 second frame lowers the yaw by 10 × 1/60 × 30 = 5 degrees.
        float RotateSpeed = delta.x;
        Vector3 ap = currentShowingGunModelTran.localEulerAngles;
        ap.y = ap.y - RotateSpeed * Time.deltaTime * 30;

        currentShowingGunModelTran.localEulerAngles = ap;
    }

    /// <summary>
    /// Sets the current using guns.
    /// </summary>
    private void SetCurrentUsingGuns()
    {
        // Copies at most the first three equipped guns into GameController.GunsUsing, in the
        // sorted slot order.
        int gunAmounts = equipedGuns.Count;
        gunAmounts = Mathf.Min(gunAmounts, 3);
        for (int i = 0; i < gunAmounts; i++)
        {
            GameController.GunsUsing[i] = new GunModelGaming(equipedGuns[i]);
        }
    }

    /// <summary>
    /// Sets the current using tullet.
    /// </summary>
    private void SetCurrentUsingTullet()
    {
        // Only the first tullet in the list becomes the one in use.
        if (tullets != null && tullets.Count > 0)
        {
            GameController.TulletUsing = new TulletModelGaming(tullets[0]);
        }
    }

    /// <summary>
    /// Starts the game.
    /// </summary>
    public void StartTheGame()
    {
        // The loadout is copied before the state change and the game start, which read it. The
        // isActived check ignores calls while this screen is inactive.
        if (isActived)
        {
            SetCurrentUsingGuns();
            SetCurrentUsingTullet();

            _machine.changeState<EmptyUIState>(true);

            if (toturial != null)
                toturial.Reset = true;

            GameController.StartTheGame();
        }
    }

    void OnDestroy()
    {
        // Detaches from the SaleAddition events so they no longer call into this destroyed
        // component.
        SaleAddition.RefreshGuns -= SaleAddition_RefreshGuns;
        SaleAddition.RefreshItems -= SaleAddition_RefreshItems;
        itemPrefab = null;
        itemsCache.Clear();
    }

    /// <summary>
    /// Raises the back button clicked event.
    /// </summary>
    public void OnBackButtonClicked()
    {
        _machine.changeState<MapUIState>(true);
    }
}
