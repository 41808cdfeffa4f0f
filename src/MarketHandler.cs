/*
 * Keeps the market panel's product buttons in step with the products of FactoryManager's target
 * floor. Start fills the list from pooled ProductItem objects. Each floor change or re-enable
 * walks the floor's product list and the button list side by side, re-initialising, showing or
 * hiding buttons with a staggered delay. Button taps come back through OnUpgrade and OnPurchase,
 * which charge IDUserDataManager currency and update the product. Currency changes call UpdateUI,
 * which refreshes the buttons while the panel is active and otherwise only drives the notification
 * icon.
 */
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;

public class MarketHandler : RGMonoBehaviour
{
    // ------------------------------------------------------------------------
    // Inspector assigned objects
    // ------------------------------------------------------------------------
    [SerializeField] private Transform contentTransform;
    [SerializeField] private ProductItem productItemTemplate;
    [SerializeField] private NotificationIcon notificationIcon;
    [SerializeField] private FloorMarketHandler floorMarket;
    /// <summary>
    /// Null until Start runs. Unity calls OnEnable before Start, so the null checks in
    /// OnFloorChange and UpdateUI turn that first OnEnable into a no-op.
    /// </summary>
    private List<ProductItem> productButtons;

    // ------------------------------------------------------------------------
    // Unity callbacks
    // ------------------------------------------------------------------------

    private void Start()
    {
        floorMarket.OnFloorChange += OnFloorChange;

        productButtons = new List<ProductItem>();

        // TargetFloor indexes FinalProductList, and ElementAt throws if it is past the end of the
        // list.
        var firstItems = MarketManager
            .Instance
            .FinalProductList
            .ElementAt(FactoryManager.Instance.TargetFloor)
            .ProductsForFactory;

        // Add buttons according to the first floor
        foreach (var item in firstItems)
        {
            var button = AddButton(item);
            // This is the initial fill, so Init is called directly with no appear animation.
            button.Init(item);
        }
    }

    private ProductItem AddButton(IdleProductDetails productDetails)
    {
        var item = ObjectPooler.Instance.GetPooledObject<ProductItem>(string.Empty);
        item.transform.SetParent(this.contentTransform, false);
        item.OnUpgrade += ProductOnUpgrade;
        item.OnPurchase += ProductOnPurchase;

        // Buttons are appended in product order, so a button's list index matches the product
        // index that OnFloorChange pairs it with.
        this.productButtons.Add(item);
        return item;
    }

    private void RemoveButton(ProductItem productObject)
    {
        this.productButtons.Remove(productObject);
    }

    // ------------------------------------------------------------------------
    // Floor and currency events
    // ------------------------------------------------------------------------

    private void OnFloorChange()
    {
        // Floor changes raised by the floor market animate unless the panel is down (see the
        // isInstant test below).
        OnFloorChange(isInstant: false);
    }

    private void OnFloorChange(bool isInstant)
    {
        if (productButtons == null
            || !gameObject.activeInHierarchy
            || !FactoryManager.Instance.ActiveFactory.IsFactoryUnlocked)
        {
            return;
        }

        var productTime = 0f;
        var timeIncrement = 0.1f;

        var productDetails = MarketManager
            .Instance
            .FinalProductList
            .ElementAt(FactoryManager.Instance.TargetFloor)
            .ProductsForFactory;

        var removeAtLast = new List<ProductItem>();

        // The loop covers whichever list is longer. Example: 3 products and 5 buttons give 5
        // passes; passes 0 to 2 get details, and passes 3 and 4 get null, which hides their
        // buttons. With 6 products and 4 buttons, passes 4 and 5 create new buttons.
        var buttonCount = Mathf.Max(productDetails.Count, productButtons.Count);
        for (int i = 0; i < buttonCount; i++)
        {
            // If more buttons needed instantiate according to product details
            var details = i < productDetails.Count ? productDetails[i] : null;
            ProductItem button = null;

            if (i < productButtons.Count)
            {
                button = productButtons[i];

                // Active buttons flip over to their new product. Buttons hidden by an earlier pass
                // (IsActive false) play the appear animation instead.
                if (button.IsActive)
                {
                    // Animation is skipped when isInstant is set or the floor panel is not up, and
                    // the change then applies at once.
                    button.ReInit(productTime,
                        isInstant || !floorMarket.IsPanelUp,
                        details);
                }
                else
                {
                    button.Appear(productTime,
                        isInstant || !floorMarket.IsPanelUp,
                        details);
                }
            }
            else
            {
                button = AddButton(details);
                button.Appear(productTime, isInstant || !floorMarket.IsPanelUp, details);
            }

            if (details == null)
            {
                removeAtLast.Add(button);
            }

            // Each button starts 0.1 s after the one before it, so delays run 0, 0.1, 0.2 and so
            // on, giving a staggered flip.
            productTime += timeIncrement;
        }
    }

    private void OnCurrencyUpdate(double currency)
    {
        UpdateUI();
    }

    private void OnEnable()
    {
        // Rebuilds instantly on enable, since the floor may have changed while the panel was
        // hidden. Currency is listened to only while enabled.
        OnFloorChange(isInstant: true);
        UpdateUI();

        IDUserDataManager.Instance.OnCurrencyUpdate += OnCurrencyUpdate;
    }

    private void OnDisable()
    {
        UpdateUI();

        // for editor shutdown
        if (IDUserDataManager.Instance != null)
        {
            IDUserDataManager.Instance.OnCurrencyUpdate -= OnCurrencyUpdate;
        }
    }

    // ------------------------------------------------------------------------
    // MarketItem events
    // ------------------------------------------------------------------------

    private void ProductOnUpgrade(MarketItem sender)
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);

        // The cast holds because only AddButton subscribes this handler, and only on ProductItems.
        var item = sender as ProductItem;
        // The price is read before the level changes, so the amount deducted is the price shown
        // when the player tapped.
        var price = item.Details.GetCurrentPrice();
        item.Details.IncreaseLevel();
        IDUserDataManager.Instance.Currency -= price;
    }

    private void ProductOnPurchase(MarketItem sender)
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);

        var item = sender as ProductItem;
        var price = item.Details.GetCurrentPrice();
        item.Details.ResetLevel();
        IDUserDataManager.Instance.Currency -= price;

        // The level is reset before the product joins the active factory through InsertNewProduct.
        FactoryManager.Instance.ActiveFactory.InsertNewProduct(item.Details);

        // first time unlocking product
        if (MarketManager.Instance.GetAllActiveProducts().Count() < 2)
        {
            FactoryManager.Instance.ActiveFactory.GetMachine().ShowTutorials();
        }

        // second item unlocked
        if (MarketManager.Instance.GetAllActiveProducts().Count() == 2)
        {
            GameManager.Instance.ActivateNotificationPanel(10.0f);
        }

        // number of active products reporting
        var productCount = MarketManager.Instance.GetAllActiveProducts().Count();
        EventManager.Instance.ReportEvent("ActiveProducts", productCount);
    }

    // ------------------------------------------------------------------------
    // Public API
    // ------------------------------------------------------------------------

    public void UpdateUI()
    {
        // We are not initialized yet fall back
        if (productButtons == null)
        {
            return;
        }

        if (!gameObject.activeInHierarchy)
        {
            // While the panel is inactive, only the notification icon is updated. It shows when
            // any button is Available or Unlocked, which are the states where the player can
            // afford an action.
            var firstActiveItem = productButtons.FirstOrDefault(
                    o =>
                    {
                        var state = o.DetermineState();
                        return state == ProductMarketState.Available
                               || state == ProductMarketState.Unlocked;
                    });

            if (firstActiveItem == null)
            {
                notificationIcon.Deactivate();
            }
            else
            {
                notificationIcon.Activate();
            }

            return;
        }

        // While the panel is visible, the icon is hidden and every button recomputes its text,
        // state and image.
        notificationIcon.Deactivate();
        foreach (var button in productButtons)
        {
            button.UpdateUI();
        }
    }
}
