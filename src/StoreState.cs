/// <summary>
/// Runs the in-app store screen. It builds one ProductBtn per entry in data.products, shows the
/// career cash, and receives button taps through Purchase and PurchaseSpecial. A purchase goes
/// through PurchaseHandler when one exists, through a two-second fake in the editor, or fails at
/// once elsewhere; PurchaseComplete then reports the result, applies the product and refreshes the
/// panels. ApplyProduct turns each Product into cash, unlocks or a winnings multiplier and then
/// saves the user data, granting no cash when restoring. Back hides the panels and, after a short
/// delay, opens either a career ad state or the state held in exitState.
/// </summary>
[System.Serializable]
public class StoreState : State {
    public ProductUiData data;
    public ProductBtn baseSlide;
    public UnityEngine.Transform slideParent;
    public UnityEngine.CanvasGroup group;
    public TMPro.TextMeshProUGUI feedbackText;
    public UnityEngine.Color successColour;
    public UnityEngine.Color errorColour;
    /// <summary>
    /// True from Purchase until PurchaseComplete. While set, further purchase taps are ignored and
    /// the group stays non-interactive.
    /// </summary>
    private bool isProcessing;
    /// <summary>
    /// Remembered because the purchase callback carries only an error string; PurchaseComplete
    /// reads the product from this button.
    /// </summary>
    private ProductBtn buyBtn;
    public TMPro.TextMeshProUGUI careerCash;
    public LerpHide[] paneLerps;
    public LerpCanvasGroup bgLerp;
    public LerpCanvasGroup midLerp;
    [System.NonSerialized]
    public static int specialAdExit = -1;
    [System.NonSerialized]
    public static System.Type exitState;
    private System.Collections.Generic.List<ProductBtn> slides;

    public StoreState() {
    }

    public override void OnEnter() {
        // Panels are filled before the base entry runs. They are then snapped hidden and animate
        // in on the next frame.
        SetupPanels();
        base.OnEnter();
        LerpItems(false, true);
        StartCoroutine(LerpInAfter());
    }

    public virtual System.Collections.IEnumerator LerpInAfter() {
        {
            yield return null;
            LerpItems(true);
        }
    }

    public virtual void SetupPanels() {
        {
            ((TMPro.TMP_Text)feedbackText).text = string.Empty;
            SetPanelStates();
        }
    }

    public virtual void SetPanelStates() {
        {
            // The list is created once, sized to the product count. Later calls reuse the existing
            // buttons and only call Init again, so a refresh clones nothing new.
            if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator((object)slides, (object)null)) slides = new System.Collections.Generic.List<ProductBtn>(data.products.Length);
            for (int i = 0; i < data.products.Length; i++) {
                // Button 0 is baseSlide itself, and the others are clones parented under
                // slideParent with their local layout kept.
                if (slides.Count <= i) if (i == 0) slides.Add(baseSlide); else {
                    ProductBtn productBtn = null;
                    productBtn = UnityEngine.Object.Instantiate<ProductBtn>(baseSlide);
                    ((UnityEngine.Component)productBtn).transform.SetParent(slideParent, false);
                    slides.Add(productBtn);
                }
                slides[i].Init(data.products[i], this);
            }
            ((TMPro.TMP_Text)careerCash).text = Boo.Lang.Runtime.RuntimeServices.op_Addition("$", LANTAVAN.DataStore.Public.GameStateAssistant.CareerCash.ToString());
        }
    }

    public virtual void LerpItems(bool show) {
        {
            LerpItems(show, false);
        }
    }

    public virtual void LerpItems(bool show, bool instant) {
        {
            for (int i = 0; i < paneLerps.Length; i++) paneLerps[i].Show(show, instant);
            if (instant) {
                bgLerp.SetVisibleInstant(show);
                midLerp.SetVisibleInstant(show);
            }
            else {
                bgLerp.SetVisible(show);
                midLerp.SetVisible(show);
            }
        }
    }

    public virtual void Purchase(ProductBtn btn) {
        {
            // Taps while a purchase is pending are dropped.
            if (isProcessing) return;
            buyBtn = btn;
            isProcessing = true;
            group.interactable = false;
            ((TMPro.TMP_Text)feedbackText).text = "Processing...";
            ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
            // There are three routes. PurchaseHandler buys the product id with PurchaseComplete as
            // its callback; with no handler, the editor fakes a success after two seconds and any
            // other platform fails at once with a message.
            if ((UnityEngine.Object)PurchaseHandler.Instance != (UnityEngine.Object)null) PurchaseHandler.Instance.PurchaseProduct(ProductList.GetProductId(btn.GetData().type), new System.Action<string>(PurchaseComplete)); else if (UnityEngine.Application.isEditor) StartCoroutine(FakePurchase()); else PurchaseComplete("Product Initialisation Failed");
        }
    }

    public virtual System.Collections.IEnumerator FakePurchase() {
        {
            yield return new UnityEngine.WaitForSeconds(2f);
            PurchaseComplete(string.Empty);
        }
    }

    public virtual void PurchaseComplete(string error) {
        {
            // An empty error string means success; any other text is shown in the error colour as
            // the message.
            if (error.Length == 0) {
                ((TMPro.TMP_Text)feedbackText).color = successColour;
                ((TMPro.TMP_Text)feedbackText).text = "Purchase Success!";
                StartCoroutine(ResetFeedbackAfterDelay());
                // Applied as a new purchase, so cash packs are granted; SetPanelStates then
                // redraws the buttons and the cash total.
                ApplyProduct(buyBtn.GetData().type, false);
                SetPanelStates();
                AnalyticsMediator.FireEvent("Purchasing:PurchaseSucceeded");
            }
            else {
                ((TMPro.TMP_Text)feedbackText).color = errorColour;
                ((TMPro.TMP_Text)feedbackText).text = error;
                AnalyticsMediator.FireEvent("Purchasing:PurchaseFailed");
            }
            // Both outcomes unlock the screen again.
            isProcessing = false;
            group.interactable = true;
        }
    }

    public virtual System.Collections.IEnumerator ResetFeedbackAfterDelay() {
        {
            yield return new UnityEngine.WaitForSeconds(3f);
            ((TMPro.TMP_Text)feedbackText).text = string.Empty;
        }
    }

    public virtual void ApplyProduct(Product product, bool restoring) {
        {
            UnityEngine.Debug.Log((object)"applying product : product");
            if (!restoring) AnalyticsMediator.FireEvent(Boo.Lang.Runtime.RuntimeServices.op_Addition("Purchasing:Products:", (object)product));
            Product product2 = product;
            // Unlocks and the multiplier apply in both cases, but cash packs only when not
            // restoring: Career60k adds 60000 on purchase and nothing on restore. The restore path
            // therefore cannot grant cash again.
            if (product2 == Product.DoubleWinnings) DoubleWinnings(true); else if (product2 == Product.UnlockCars) UnlockCars(true); else if (product2 == Product.UnlockTracks) UnlockTracks(true); else if (product2 == Product.Career30k) 
            {
                if (!restoring) AddCash(30000);
            }
            else if (product2 == Product.Career60k) 
            {
                if (!restoring) AddCash(60000);
            }
            else if (product2 == Product.Career100k) 
            {
                if (!restoring) AddCash(100000);
            }
            else if (product2 == Product.Career200k) 
            {
                if (!restoring) AddCash(200000);
            }
            else if (product2 == Product.Career500k) 
            {
                if (!restoring) AddCash(500000);
            }
            else if (product2 == Product.Career1m) 
            {
                if (!restoring) AddCash(1000000);
            }
            else if (product2 == Product.AllAccess) {
                // AllAccess grants 1500000 cash on purchase and runs the three unlocks without
                // saving, then calls UnlockAllTheThings with save set.
                if (!restoring) AddCash(1500000);
                DoubleWinnings(false);
                UnlockCars(false);
                UnlockTracks(false);
                LANTAVAN.DataStore.Public.GameStateAssistant.UnlockAllTheThings(true);
            }
            // Every path, including a product that matches no branch, ends with a save of the user
            // data.
            LANTAVAN.DataStore.Public.UserAssistant.Save(null);
        }
    }

    public virtual void AddCash(int amount) {
        {
            LANTAVAN.DataStore.Public.GameStateAssistant.UpdateCareerCash(amount, false);
        }
    }

    public virtual void DoubleWinnings(bool save) {
        {
            // Winnings are multiplied by 2, and save decides whether the store writes this at
            // once.
            LANTAVAN.DataStore.Public.GameStateAssistant.SetWinningsMultiplier(2f, save);
        }
    }

    public virtual void UnlockCars(bool save) {
        {
            // Each car with a purchase price above zero is unlocked under its display name plus
            // "_unlocked" without saving, then the whole set is committed with UnlockCars(save).
            for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)GameManager.carDisplayName); i++) if (GameManager.carPurchasePrice[i] > 0) LANTAVAN.DataStore.Public.GameStateAssistant.UnlockCar(Boo.Lang.Runtime.RuntimeServices.op_Addition(GameManager.carDisplayName[i], "_unlocked"), false);
            LANTAVAN.DataStore.Public.GameStateAssistant.UnlockCars(save);
        }
    }

    public virtual void UnlockTracks(bool save) {
        {
            // Clears every in-memory quick race lock, so the track screen's pips agree with the
            // stored unlock.
            for (int i = 0; i < GameManager.quickraceTrackLocked.Length; i++) GameManager.quickraceTrackLocked[i] = false;
            LANTAVAN.DataStore.Public.GameStateAssistant.UnlockQuickRace(save);
        }
    }

    public virtual void PurchaseSpecial(SpecialProductType type) {
        {
            SpecialProductType specialProductType = type;
            // Gift only logs; Restore runs RestorePurchases; any other type logs an error.
            if (specialProductType == SpecialProductType.Gift) UnityEngine.Debug.Log((object)"TODO Friend Gifting"); else if (specialProductType == SpecialProductType.Restore) {
                RestorePurchases();
                UnityEngine.Debug.Log((object)"TODO Restore Purchases");
            }
            else UnityEngine.Debug.LogError((object)"Trying to use special purchase of unknown type, shouldn't happen.");
        }
    }

    public virtual void RestorePurchases() {
        {
            // With no durable purchases, a message is shown. Otherwise each one is mapped back to
            // a Product and applied with restoring set, so no cash is granted.
            System.Collections.Generic.List<string> durablePurchases = PurchaseHandler.Instance.GetDurablePurchases();
            if (durablePurchases.Count == 0) {
                AnalyticsMediator.FireEvent("Purchasing:RestoredNone");
                ((TMPro.TMP_Text)feedbackText).text = "No Products To Restore";
                ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
                // The feedback text clears three seconds later through ResetFeedbackAfterDelay.
                StartCoroutine(ResetFeedbackAfterDelay());
            }
            else {
                AnalyticsMediator.FireEvent("Purchasing:Restored");
                for (int i = 0; i < durablePurchases.Count; i++) {
                    Product product = ProductList.GetProduct(durablePurchases[i]);
                    ApplyProduct(product, true);
                }
                ((TMPro.TMP_Text)feedbackText).text = "Products Restored";
                ((TMPro.TMP_Text)feedbackText).color = UnityEngine.Color.white;
                StartCoroutine(ResetFeedbackAfterDelay());
                SetPanelStates();
            }
        }
    }

    public virtual void Back() {
        {
            MenuLogic.Beep();
            LerpItems(false);
            StartCoroutine(BackAfter());
        }
    }

    public virtual System.Collections.IEnumerator BackAfter() {
        {
            // The 0.22 second wait gives the hide animations started in Back time to play before
            // the next state loads.
            yield return new UnityEngine.WaitForSeconds(0.22f);
            if (specialAdExit >= 0) {
                StateMachine.LoadStateResource(typeof(ExtendedAdState), Boo.Lang.Runtime.RuntimeServices.op_Addition("CareerAd_", (object)specialAdExit));
                specialAdExit = -1;
            }
            else StateMachine.LoadSpawnedState(exitState);
        }
    }
}
