/*
 * Loads a popup prefab once and reuses it for every modal dialog: info, yes/no, purchase, confirm,
 * reward offers, an upgrade notice and a queue of info messages. Initialize picks one of three
 * loaders (Resources, a streamed asset bundle through a coroutine, or a local bundle), and each of
 * them ends in ConfigAll, which caches child objects and points the buttons at this controller's
 * OnCancel, OnConfirm and OnDone by method name. A Show method must therefore not run before that
 * setup finishes. Each Show method toggles layers, stores a target MonoBehaviour and callback
 * method names, starts an input-block countdown that Update runs down, raises onPopupOpen and
 * focuses controller navigation. The close methods hide the root, call the stored callback with
 * SendMessage and raise onPopupDone.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpController : UIBase
{
    /// <summary>
    /// Not measured in seconds: Update subtracts a fixed 0.0333 per frame, so 0.5 clears after 16
    /// frames, because 15 × 0.0333 = 0.4995 still leaves a positive remainder.
    /// </summary>
    static float INPUT_BLOCK = 0.5f;

    public delegate void PopupEventHandler();
    /// <summary>
    /// Raised by OnDone, OnConfirm and OnCancel, but not by HidePopup.
    /// </summary>
    public static event PopupEventHandler onPopupDone;
    /// <summary>
    /// Raised by every Show method once its layers and texts are set.
    /// </summary>
    public static event PopupEventHandler onPopupOpen;

    /// <summary>
    /// OnControllerBack and OnItemSelect choose their action from this value, so each Show method
    /// must set it and each close method must reset it to NoPopUp.
    /// </summary>
    public PopupType currentPopUp = PopupType.NoPopUp;

    GameObject rootGO;
    GameObject normalTextRoot;
    GameObject trackTextRoot;
    GameObject offerWall;
    GameObject upgradeRoot;
    GameObject commonLayer;
    bool isActive = false;
    bool isLocked = false;
    /// <summary>
    /// Method names that the close methods send to targetMono with SendMessage; a null name means
    /// no callback for that button.
    /// </summary>
    string targetDone;
    string targetRightFunc;
    string targetLeftFunc;
    /// <summary>
    /// Cleared by ShowUpgradePopup, so closing that popup calls nothing back.
    /// </summary>
    MonoBehaviour targetMono = null;

    static PopUpController instance;

    public static PopUpController INSTANCE { get { return instance; } }

    /// <summary>
    /// Only set while CreatePopupFromStreaming is waiting for its download; it is disposed and
    /// nulled once the bundle has been instantiated.
    /// </summary>
    WWW www = null;

    public override void Awake()
    {
        // The first instance becomes the singleton and survives scene loads; a later instance
        // doesn't replace it, yet Start still marks that instance DontDestroyOnLoad as well.
        if (instance == null)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(gameObject);
        }
    }

    public override void Start()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Destroys the object held in bu and loads it again, for example after the resolution or
    /// language suffix changes; with the streaming loader the new fields are only valid after the
    /// coroutine ends.
    /// </summary>
    public void RemakePrefab()
    {
        Destroy(bu);
        bu = null;
        Initialize();
    }

    public void Initialize()
    {
        // The switch sits under this check, so a second call while bu is set does nothing; a
        // loader value that matches no case leaves bu null.
        if (bu == null)
            switch (CONST.UI_LOADER_TYPE)
        {
            case eUIResourceLoader.ResourcesDirectory:
                CreatePopupFromResources();
                break;
            case eUIResourceLoader.StreamingDirectory:
                // Asynchronous: Initialize returns before ConfigAll runs, and until then rootGO
                // and the button fields are still null.
                StartCoroutine(CreatePopupFromStreaming());
                break;
            case eUIResourceLoader.LocalAssetBundleDirectory:
                CreatePopupFromLocalAssetBundle();
                break;
        }
    }

    void CreatePopupFromResources()
    {
        // The prefab name combines the resolution text and the language suffix, so each resolution
        // and language needs its own prefab under that path.
        string basePath = CONST.UI_PREFAB_BASE_RESOURCES_PATH + "POPUPS_" + CONST.GetResolutionText() + GAME_SETTINGS.PrefabLanguageSuffix;
        bu = Instantiate(Resources.Load(basePath)) as GameObject;
        // Scales the whole popup by the screen-ratio constants, so that layouts authored for the
        // base resolution fit the current screen.
        bu.transform.localScale = new Vector3(CONST.WIDTH_RATIO, CONST.HEIGHT_RATIO, 1);
        // The popup object lives apart from this controller, so it too must survive scene loads.
        DontDestroyOnLoad(bu);
        ConfigAll();
    }

    void CreatePopupFromLocalAssetBundle()
    {
        string assetPath = CONST.UI_PREFAB_BASE_LOCAL_PATH + "POPUPS_" + CONST.GetResolutionText() + GAME_SETTINGS.PrefabLanguageSuffix ;
        string file = assetPath + ".unity3d";
        AssetBundle sceneBundle = AssetBundle.CreateFromFile(file);
        bu = Instantiate(sceneBundle.mainAsset) as GameObject;
        // Unload(false) frees the bundle but keeps the instantiated copy alive.
        sceneBundle.Unload(false);
        bu.transform.localScale = new Vector3(CONST.WIDTH_RATIO, CONST.HEIGHT_RATIO, 1);
        DontDestroyOnLoad(bu);
        ConfigAll();
    }

    IEnumerator CreatePopupFromStreaming()
    {       
        string assetPath = CONST.UI_PREFAB_BASE_STREAMING_PATH + "POPUPS_" + CONST.GetResolutionText() + GAME_SETTINGS.PrefabLanguageSuffix;
        string file = assetPath + ".unity3d";
        www = new WWW(file);
        yield return www;
        
        bu = Instantiate(www.assetBundle.mainAsset) as GameObject;
        www.assetBundle.Unload(false);
        www.Dispose();
        www = null;
        bu.transform.localScale = new Vector3(CONST.WIDTH_RATIO, CONST.HEIGHT_RATIO, 1);
        DontDestroyOnLoad(bu);
        ConfigAll();
    }

    void ConfigAll()
    {
        GameObject tempGO = null;
        UIButton tempButton = null;

        // Each lookup here expects its child to exist, because calling .gameObject on a null
        // Transform throws; the upgrade layer is the only optional child.
        rootGO = bu.transform.FindChild("UIRoot").gameObject;
        trackTextRoot = rootGO.transform.FindChild("UITextTrack").gameObject;
        normalTextRoot = rootGO.transform.FindChild("UITextLayer").gameObject;
        buttonGO = rootGO.transform.FindChild("UIButtonLayer").gameObject;
        offerWall = rootGO.transform.FindChild("UIOfferWall").gameObject;
        commonLayer = rootGO.transform.FindChild("UICommonLayer").gameObject;

        Transform t = rootGO.transform.FindChild("UIUpgradeLayer");
        if (t != null)
        {
            upgradeRoot = t.gameObject;
        }

        tempGO = buttonGO.transform.FindChild("UILeftBtn").gameObject;
        leftButton = tempGO.GetComponent<UIButton>();
        // The button calls methodToInvoke by name on this script; the Show methods later change
        // these names, for instance to OnQueuedDone.
        leftButton.scriptWithMethodToInvoke = this;
        leftButton.methodToInvoke = "OnCancel";
        tempGO = buttonGO.transform.FindChild("UIRightBtn").gameObject;
        rightButton = tempGO.GetComponent<UIButton>();
        rightButton.scriptWithMethodToInvoke = this;
        rightButton.methodToInvoke = "OnConfirm";
        tempGO = buttonGO.transform.FindChild("UICloseBtn").gameObject;
        closeButton = tempGO.GetComponent<UIButton>();
        closeButton.scriptWithMethodToInvoke = this;
        closeButton.methodToInvoke = "OnDone";

        //Offer Wall

        tempGO = offerWall.transform.FindChild("UIVideoBtn").gameObject;
        // The offer-wall buttons reuse the same three handlers: the video button goes through
        // OnCancel to targetLeftFunc (onGetExp in ShowRewardPopup), and the wall button goes
        // through OnConfirm to targetRightFunc (onSeeOffer).
        tempButton = tempGO.GetComponent<UIButton>();
        tempButton.scriptWithMethodToInvoke = this;
        tempButton.methodToInvoke = "OnCancel";
        GameObject videoGO = tempGO;

        tempGO = offerWall.transform.FindChild("UIWallBtn").gameObject;
        tempButton = tempGO.GetComponent<UIButton>();
        tempButton.scriptWithMethodToInvoke = this;
        tempButton.methodToInvoke = "OnConfirm";
        GameObject wallGO = tempGO;

        tempGO = offerWall.transform.FindChild("UICloseBtn").gameObject;
        tempButton = tempGO.GetComponent<UIButton>();
        tempButton.scriptWithMethodToInvoke = this;
        tempButton.methodToInvoke = "OnDone";
        tempButton.touchScaleFactor = new Vector3(2.0f, 2.0f, 1.0f);
        GameObject closeGO = tempGO;

        // The panel button's target is set per popup: info-style popups point it at OnDone or
        // OnQueuedDone, while query popups clear it.
        tempGO = rootGO.transform.FindChild("UICommonLayer/UIPopupPanel").gameObject;
        panelButton = tempGO.GetComponent<UIButton>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextTitle").gameObject;
        popupTitle = tempGO.GetComponent<SpriteText>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextTitle_EN").gameObject;
        popupTitleEN = tempGO.GetComponent<SpriteText>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextBody").gameObject;
        popupBody = tempGO.GetComponent<SpriteText>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextBody_EN").gameObject;
        popupBodyEN = tempGO.GetComponent<SpriteText>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextPrice").gameObject;
        priceText = tempGO.GetComponent<SpriteText>();

        tempGO = rootGO.transform.FindChild("UITextLayer/UITextCost").gameObject;
        costText = tempGO.GetComponent<SpriteText>();


        // Registers each button for controller navigation with its neighbour arrays and a callback
        // name; OnItemSelect later invokes currentNav.callBack, so these names must match the
        // handlers that taps reach.
        AddNavButton(leftButton.gameObject, null, new GameObject[] { rightButton.gameObject }, null, null, "OnCancel");
        AddNavButton(rightButton.gameObject, new GameObject[] { leftButton.gameObject }, null, new GameObject[] { rightButton.gameObject }, null, "OnConfirm");
        AddNavButton(closeButton.gameObject, null, null, null, new GameObject[] { rightButton.gameObject }, "OnDone");


        //Reward Navigation
        AddNavButton(videoGO, null, new GameObject[] { wallGO }, new GameObject[] { closeGO }, null, "OnCancel");
        // A second, separate navigation graph for the reward layout: video and wall sit next to
        // each other, and both lead to the close button.
        AddNavButton(wallGO, new GameObject[] { videoGO }, null, new GameObject[] { closeGO }, null, "OnConfirm");
        AddNavButton(closeGO, null, null, null, new GameObject[] { wallGO }, "OnDone");

        // The popup starts hidden; every Show method reactivates rootGO recursively, which also
        // turns back on any layer that an earlier popup had switched off.
        rootGO.SetActiveRecursively(false);
    }

    /// <summary>
    /// Expects the prefab to contain UIUpgradeLayer, since upgradeRoot is used here without a null
    /// check; canCancelPopups keeps whatever value it last had.
    /// </summary>
    public void ShowUpgradePopup()
    {
        isActive = true;
        
        // Input lock sequence shared by the Show methods: UIManager locks input now, and Update
        // unlocks it once m_timeLeft drops below zero.
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.InfoPopup;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(false);
        normalTextRoot.SetActiveRecursively(false);
        offerWall.SetActive(false);
        upgradeRoot.SetActiveRecursively(true);

        panelButton.scriptWithMethodToInvoke = this;
        panelButton.methodToInvoke = "OnDone";
        closeButton.methodToInvoke = "OnDone";
        // With no target, OnDone only hides the popup, plays the close sound and raises
        // onPopupDone.
        targetMono = null;

        GameObject tempGO = null;
        SpriteText tempST = null;

        tempGO = upgradeRoot.transform.FindChild("UITextBody").gameObject;
        tempST = tempGO.GetComponent<SpriteText>();
        tempST.Text = Language.Get("lite_upgrade_text").ToUpper();
        tempGO = upgradeRoot.transform.FindChild("UITextTitle").gameObject;
        tempST = tempGO.GetComponent<SpriteText>();
        tempST.Text = Language.Get("lite_upgrade_title").ToUpper();

        rightButton.gameObject.SetActiveRecursively(false);
        leftButton.gameObject.SetActiveRecursively(false);
        closeButton.Hide(false);

        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        // Runs UIManager.ClearInputLock 0.04 s of scaled time later; while Time.timeScale is 0
        // this call is held back.
        Invoke("ClearInput", 0.04f);
    }


    /// <summary>
    /// Neither string is uppercased here, unlike ShowConfirmPopup and ShowQueuedInfoPopup; a close
    /// tap, a panel tap or a back press all end in OnDone, which sends onDone to callBackScript.
    /// </summary>
    public void ShowInfoPopup(string titleText, string bodyText, MonoBehaviour callBackScript, string onDone, bool hideClose = false, bool forceEnglish = false)
    {
        isActive = true;
        
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.InfoPopup;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(false);
        normalTextRoot.SetActiveRecursively(true);
        offerWall.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        targetMono = callBackScript;
        targetDone = onDone;
        panelButton.scriptWithMethodToInvoke = this;
        panelButton.methodToInvoke = "OnDone";
        closeButton.methodToInvoke = "OnDone";

        // forceEnglish writes to the separate _EN text objects and blanks the regular ones, so
        // only one pair shows text at a time.
        if (forceEnglish)
        {
            popupBodyEN.Text = bodyText;
            popupTitleEN.Text = titleText;
            popupBody.Text = string.Empty;
            popupTitle.Text = string.Empty;
        }
        else
        {
            popupBody.Text = bodyText;
            popupTitle.Text = titleText;
            popupBodyEN.Text = string.Empty;
            popupTitleEN.Text = string.Empty;
        }

        rightButton.gameObject.SetActiveRecursively(false);
        leftButton.gameObject.SetActiveRecursively(false);
        
        // With hideClose, canCancelPopups becomes false and OnControllerBack then swallows back
        // presses; only OnDone, OnConfirm or OnCancel set it back to true.
        canCancelPopups = !hideClose;
        if (hideClose)
        {
            closeButton.Hide(true);
        }
        else
        {
            closeButton.Hide(false);
        }

        priceText.Hide(true);
        costText.Hide(true);



        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        Invoke("ClearInput", 0.04f);
    }

    /// <summary>
    /// Changes only the regular body text and uppercases it; nothing happens once the popup has
    /// closed.
    /// </summary>
    public void UpdateInfoText(string bodyText)
    {
        if (isActive)
        {
            popupBody.Text = bodyText.ToUpper();
        }
    }

    /// <summary>
    /// Query popup: the left button runs onNo through OnCancel and the right button runs onYes
    /// through OnConfirm; the close button is hidden.
    /// </summary>
    public void ShowYesNoPopup(string titleText, string bodyText, MonoBehaviour callBackScript, string onYes, string onNo, int price = 0, bool hasPrice = false, bool forceEnglish = false)
    {
        isActive = true;
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.QueryPopUp;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(false);
        normalTextRoot.SetActiveRecursively(true);
        offerWall.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        if (forceEnglish)
        {
            popupBodyEN.Text = bodyText;
            popupTitleEN.Text = titleText;
            popupBody.Text = string.Empty;
            popupTitle.Text = string.Empty;
        }
        else
        {
            popupBody.Text = bodyText;
            popupTitle.Text = titleText;
            popupBodyEN.Text = string.Empty;
            popupTitleEN.Text = string.Empty;
        }

        targetMono = callBackScript;
        targetLeftFunc = onNo;
        targetRightFunc = onYes;
        // Detaching the panel means only the two buttons reach a callback in this popup.
        panelButton.scriptWithMethodToInvoke = null;

        closeButton.gameObject.SetActiveRecursively(false);
        rightButton.gameObject.SetActiveRecursively(true);
        leftButton.gameObject.SetActiveRecursively(true);

        // DontRequireReceiver stops Unity from logging an error when no child component handles
        // SetTextByForce.
        rightButton.BroadcastMessage("SetTextByForce", Language.Get("text_yes"), SendMessageOptions.DontRequireReceiver);
        leftButton.BroadcastMessage("SetTextByForce", Language.Get("text_no"), SendMessageOptions.DontRequireReceiver);

        if (hasPrice)
        {
            priceText.Hide(false);
            costText.Hide(false);
            costText.Text = Language.Get("speedshop_cost");
            // "N0" formats the price with group separators and no decimals, so under a
            // comma-grouping culture 1500 becomes " $1,500".
            priceText.Text = " $" + price.ToString("N0");
        }
        else
        {
            priceText.Hide(true);
            costText.Hide(true);
        }

        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

       

        // Puts both buttons back into the active, normal state before FindNextNav picks which one
        // has the focus.
        leftButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        leftButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        Invoke("ClearInput", 0.04f);
    }

    /// <summary>
    /// Uses the track text layer instead of the normal one, and writes the price into that layer's
    /// own UITextPrice and UITextCost children rather than the cached priceText and costText.
    /// </summary>
    public void ShowPurchasePopup(MonoBehaviour callBackScript, string onYes, string onNo, int price)
    {
        isActive = true;
        
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.QueryPopUp;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(true);
        normalTextRoot.SetActiveRecursively(false);
        offerWall.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        targetMono = callBackScript;
        targetLeftFunc = onNo;
        targetRightFunc = onYes;
        panelButton.scriptWithMethodToInvoke = null;

        closeButton.gameObject.SetActiveRecursively(false);
        rightButton.gameObject.SetActiveRecursively(true);
        leftButton.gameObject.SetActiveRecursively(true);

        rightButton.BroadcastMessage("SetTextByForce", Language.Get("text_shop").ToUpper(), SendMessageOptions.DontRequireReceiver);
        leftButton.BroadcastMessage("SetTextByForce", Language.Get("cancel").ToUpper(), SendMessageOptions.DontRequireReceiver);

        GameObject tempGO = trackTextRoot.transform.FindChild("UITextPrice").gameObject;
        SpriteText tempText = tempGO.GetComponent<SpriteText>();

        tempText.Text = " $" + price.ToString("N0");

        tempGO = trackTextRoot.transform.FindChild("UITextCost").gameObject;
        tempText = tempGO.GetComponent<SpriteText>();
        tempText.Text = Language.Get("speedshop_cost");

        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

        leftButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        leftButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);


        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        Invoke("ClearInput", 0.04f);
    }

    /// <summary>
    /// Unlike the other Show methods, this one neither calls UIManager.LockInput nor schedules
    /// ClearInput, and it raises onPopupOpen after FindNextNav instead of before.
    /// </summary>
    public void ShowRewardPopup(MonoBehaviour callBackMono, string onGetExp, string onSeeOffer)
    {
        isActive = true;
        
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        canCancelPopups = true;
            
        currentPopUp = PopupType.RewardPopup;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActive(false);
        normalTextRoot.SetActive(false);
        // buttonGO and commonLayer stay off only until the next Show method reactivates rootGO
        // recursively.
        buttonGO.SetActive(false);
        offerWall.SetActive(true);
        commonLayer.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        targetMono = callBackMono;
        targetRightFunc = onSeeOffer;
        targetLeftFunc = onGetExp;
        // A null targetDone makes the close button and the back press (both reach OnDone) close
        // the popup with no callback.
        targetDone = null;

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }


        if (onPopupOpen != null)
        {
            onPopupOpen();
        }
    }

    /// <summary>
    /// titleText and bodyText must not be null, since both are uppercased; a null confirmText falls
    /// back to the localized "confirm" label.
    /// </summary>
    public void ShowConfirmPopup(string titleText, string bodyText, MonoBehaviour callBackScript, string onConfirm, string onCancel, string confirmText = null)
    {
        isActive = true;
        
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.QueryPopUp;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(false);
        normalTextRoot.SetActiveRecursively(true);
        offerWall.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        popupTitle.Text = titleText.ToUpper();
        popupBody.Text = bodyText.ToUpper();

        popupBodyEN.Text = string.Empty;
        popupTitleEN.Text = string.Empty;

        targetMono = callBackScript;
        targetLeftFunc = onCancel;
        targetRightFunc = onConfirm;
        panelButton.scriptWithMethodToInvoke = null;

        closeButton.gameObject.SetActiveRecursively(false);
        rightButton.gameObject.SetActiveRecursively(true);
        leftButton.gameObject.SetActiveRecursively(true);

        priceText.Hide(true);
        costText.Hide(true);

        if (confirmText != null)
        {
            rightButton.BroadcastMessage("SetTextByForce", confirmText.ToUpper(), SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            rightButton.BroadcastMessage("SetTextByForce", Language.Get("confirm").ToUpper(), SendMessageOptions.DontRequireReceiver);
        }
        leftButton.BroadcastMessage("SetTextByForce", Language.Get("cancel").ToUpper(), SendMessageOptions.DontRequireReceiver);

        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

        leftButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.SendMessage("SetControlState", UIButton.CONTROL_STATE.ACTIVE, SendMessageOptions.DontRequireReceiver);
        leftButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);
        rightButton.gameObject.BroadcastMessage("SetNormal", SendMessageOptions.DontRequireReceiver);

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        Invoke("ClearInput", 0.04f);
    }

    /// <summary>
    /// Sends the panel, the close button and the close button's navigation callback to
    /// OnQueuedDone, so each dismissal moves on to the next queued entry; the caller sets
    /// targetMono and targetDone.
    /// </summary>
    public void ShowQueuedInfoPopup(string titleText, string bodyText)
    {
        isActive = true;
        
        isLocked = true;
        m_timeLeft = INPUT_BLOCK;
        UIManager.instance.LockInput();
        currentPopUp = PopupType.InfoPopup;
        rootGO.SetActiveRecursively(true);
        trackTextRoot.SetActiveRecursively(false);
        normalTextRoot.SetActiveRecursively(true);
        offerWall.SetActive(false);

        if (upgradeRoot != null)
        {
            upgradeRoot.SetActiveRecursively(false);
        }

        panelButton.scriptWithMethodToInvoke = this;
        panelButton.methodToInvoke = "OnQueuedDone";
        closeButton.methodToInvoke = "OnQueuedDone";
        ChangeNavCallBack(closeButton.gameObject, "OnQueuedDone");

        popupTitle.Text = titleText.ToUpper();
        popupBody.Text = bodyText.ToUpper();

        popupBodyEN.Text = string.Empty;
        popupTitleEN.Text = string.Empty;

        closeButton.gameObject.SetActiveRecursively(true);
        rightButton.gameObject.SetActiveRecursively(false);
        leftButton.gameObject.SetActiveRecursively(false);
        priceText.Hide(true);
        costText.Hide(true);

        if (onPopupOpen != null)
        {
            onPopupOpen();
        }

        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }

        Invoke("ClearInput", 0.04f);
    }

    //FIFO
    List<QueuedPopup> queuedInfo = new List<QueuedPopup>();

    struct QueuedPopup
    {
        public string title;
        public string body;

        public QueuedPopup(string title, string body)
        {
            this.title = title;
            this.body = body;
        }
    }

    public void AddQueuedInfoPopup(string titleText, string bodyText)
    {
        QueuedPopup this_pop = new QueuedPopup(titleText, bodyText);
        queuedInfo.Add(this_pop);
    }

    /// <summary>
    /// Example: with A and B queued, this shows A; closing it makes OnQueuedDone show B; closing B
    /// empties the queue, restores the OnDone navigation callback and calls OnDone, which sends
    /// ondone to callBackScript.
    /// </summary>
    public void ShowQueuedPopup(MonoBehaviour callBackScript, string ondone)
    {
        if (queuedInfo.Count > 0)
        {
            QueuedPopup this_pop = queuedInfo[0];
            queuedInfo.RemoveAt(0);
            ShowQueuedInfoPopup(this_pop.title, this_pop.body);
            // Set after ShowQueuedInfoPopup returns and kept for the whole chain, because
            // OnQueuedDone doesn't change them.
            targetMono = callBackScript;
            targetDone = ondone;
        }
        else
        {
            // With an empty queue the callback runs at once with DontRequireReceiver, so the
            // caller follows the same path whether or not anything was queued.
            if (callBackScript != null)
            {
                if (ondone != null)
                {
                    callBackScript.SendMessage(ondone, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public bool IsPopupActive()
    {
        return isActive;
    }

    /// <summary>
    /// Acts only on an event that nothing has consumed yet. When canCancelPopups is false, the
    /// event is consumed whether or not a popup is showing.
    /// </summary>
    protected override void OnControllerBack(ref eInputEvent evt)
    {
        if (evt.isDirty == false)
        {
            if (canCancelPopups)
            {
                if (IsPopupActive())
                {
                    evt.isDirty = true;
                    PlaySoundById(UISound.BACK_SOUND);
                    if (currentPopUp == PopupType.RewardPopup)
                    {
                        // The reward popup has no targetDone, so back just closes it.
                        OnDone();
                    }
                    else if (currentPopUp == PopupType.InfoPopup)
                    {
                        // The same as a tap on the close button.
                        SendMessage(closeButton.methodToInvoke);
                    }
                    else
                    {
                        // Query popups treat back as the left (no/cancel) button and send
                        // targetLeftFunc.
                        OnCancel();
                    }
                }
            }
            else
            {
                evt.isDirty = true;
            }
        }

    }

    /// <summary>
    /// Binds only when RRInput exists at enable time; the touch and activity listeners and the
    /// navigation events are bound and unbound together here.
    /// </summary>
    void OnEnable()
    {
        if (RRInput.Instance != null)
        {
            RRInput.Instance.BindListenToActivity(OnActivity);
            RRInput.Instance.BindListenToTouch(OnTouch);
            OnEnableImpl();
        }
    }

    void OnDisable()
    {
        if (RRInput.Instance != null)
        {
            RRInput.Instance.UnbindListenToActivity(OnActivity);
            RRInput.Instance.UnbindListenToTouch(OnTouch);
            OnDisableImpl();
        }
    }

    public void OnEnableImpl()
    {
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindUpdateEvent(OnControllerUpdate);
        // Cancel and the device back button both reach the same handler.
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        RRInput.Instance.BindDeviceBackEvent(OnControllerBack);
    }
    public void OnDisableImpl()
    {
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindUpdateEvent(OnControllerUpdate);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        RRInput.Instance.UnbindDeviceBackEvent(OnControllerBack);
    }

    /// <summary>
    /// Chains the queue: it reuses the same popup with the next entry, and after the last one it
    /// restores the close button's navigation callback before finishing through OnDone.
    /// </summary>
    void OnQueuedDone()
    {
        //Queue is filled?
        if (queuedInfo.Count > 0)
        {
            QueuedPopup this_pop = queuedInfo[0];
            queuedInfo.RemoveAt(0);
            ShowQueuedInfoPopup(this_pop.title, this_pop.body);

            UISoundController.GetInstance().PlaySoundById(UISound.OVERLAY_CLOSE);
        }
        else
        {
            // Only the navigation callback is restored; closeButton.methodToInvoke and the panel
            // keep OnQueuedDone until ShowInfoPopup or ShowUpgradePopup set them again.
            ChangeNavCallBack(closeButton.gameObject, "OnDone");
            OnDone();
        }
    }

    /// <summary>
    /// Closes with no callback, no sound and no onPopupDone. It also doesn't reset canCancelPopups
    /// or the input countdown.
    /// </summary>
    public void HidePopup()
    {
        // The stored target and callback names are kept, and a later Show call overwrites them.
        isActive = false;
        currentPopUp = PopupType.NoPopUp;
        panelButton.scriptWithMethodToInvoke = null;
        rootGO.SetActiveRecursively(false);
    }


    /// <summary>
    /// The popup is hidden before the callback runs, so the callback can open another popup; in
    /// that case the close sound and onPopupDone come after the new popup's onPopupOpen.
    /// </summary>
    public void OnDone()
    {
        Debug.Log("OnDone---->>>");
        isActive = false;
        canCancelPopups = true;
        
        currentPopUp = PopupType.NoPopUp;
        panelButton.scriptWithMethodToInvoke = null;
        rootGO.SetActiveRecursively(false);
        
        if (targetMono != null)
        {
            if (targetDone != null)
            {
                // Unlike the queue's empty case, this SendMessage requires a receiver, so Unity
                // logs an error if targetMono has no method with that name.
                targetMono.SendMessage(targetDone);
            }
        }

        UISoundController.GetInstance().PlaySoundById(UISound.OVERLAY_CLOSE);

        if (onPopupDone != null)
        {
            onPopupDone();
        }
    }

    /// <summary>
    /// Plays no sound, and unlike OnDone it doesn't clear the panel button's target.
    /// </summary>
    void OnConfirm()
    {
        isActive = false;
        canCancelPopups = true;
        
        currentPopUp = PopupType.NoPopUp;
        Debug.Log("OnConfirm");
        rootGO.SetActiveRecursively(false);

        if (targetMono != null)
        {
            if (targetRightFunc != null)
            {
                targetMono.SendMessage(targetRightFunc);
            }
        }

        if (onPopupDone != null)
        {
            onPopupDone();
        }
    }

    public void OnCancel()
    {
        isActive = false;
        canCancelPopups = true;
        
        currentPopUp = PopupType.NoPopUp;
        Debug.Log("OnCancel---->>>");
        rootGO.SetActiveRecursively(false);

        if (targetMono != null)
        {
            if (targetLeftFunc != null)
            {
                targetMono.SendMessage(targetLeftFunc);
            }
        }

        if (onPopupDone != null)
        {
            onPopupDone();
        }

        // Unlike OnDone, the sound plays after onPopupDone has fired.
        UISoundController.GetInstance().PlaySoundById(UISound.BACK_SOUND);
    }

    /// <summary>
    /// Remaining input-block time; every Show method resets it to INPUT_BLOCK.
    /// </summary>
    float m_timeLeft;

    public override void Update()
    {
        if (isLocked)
        {
            // A fixed step per frame rather than Time.deltaTime, so the 16-frame block lasts about
            // 0.53 s at 30 fps and about 0.27 s at 60 fps.
            m_timeLeft -= 0.0333f;
            if (m_timeLeft < 0.0f)
            {
                isLocked = false;
                UIManager.instance.UnlockInput();
            }
        }
    }

    void ClearInput()
    {
        UIManager.instance.ClearInputLock();
    }

    UIButton rightButton;
    UIButton leftButton;
    UIButton closeButton;
    UIButton panelButton;

    SpriteText priceText;
    SpriteText costText;

    SpriteText popupTitle;
    SpriteText popupTitleEN;
    SpriteText popupBody;
    SpriteText popupBodyEN;

    GameObject buttonGO;

    /// <summary>
    /// True except while an info popup opened with hideClose is showing, or after HidePopup has
    /// closed such a popup.
    /// </summary>
    bool canCancelPopups = true;

    /// <summary>
    /// Navigation and selection handlers act only while a popup is shown.
    /// </summary>
    protected override bool CanBeActiveNav()
    {
        return IsPopupActive();
    }

    protected override void OnItemSelect(ref eInputEvent evt)
    {
        // Consumes the event so that UI behind the popup doesn't also act on it.
        if (evt.isDirty == false && CanUseCurrentNav && CanBeActiveNav())
        {
            evt.isDirty = true;
            Debug.Log("OnItemSelect-> " + currentPopUp);

            // Info popups have no navigable choice, so select acts as the close button when it is
            // visible; with hideClose the press is consumed and ignored.
            if (currentPopUp == PopupType.InfoPopup)
            {
                if (closeButton.IsHidden() == false)
                {
                    // Invoke runs on scaled time and would not fire while the game is paused, so
                    // the close runs at once instead.
                    if (Time.timeScale <= 0f)
                    {
                        SendMessage(closeButton.methodToInvoke);
                    }
                    else
                    {
                        // The 0.2 s delay happens before the popup closes. A second select
                        // within it restarts the delay instead of closing twice.
                        CancelInvoke(closeButton.methodToInvoke);
                        Invoke(closeButton.methodToInvoke, 0.2f);
                    }
                }
            }
            else if (currentNav != null)
            {
                // Same pause rule for the focused button's callback name, as registered through
                // AddNavButton.
                if (Time.timeScale <= 0f)
                {
                    SendMessage(currentNav.callBack);
                }
                else
                {
                    CancelInvoke(currentNav.callBack);
                    Invoke(currentNav.callBack, 0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight to the neighbour in the pressed direction; the event is never marked
    /// dirty here.
    /// </summary>
    protected override void OnChangeNavigation(RRInput.eInputNavigation direction, ref eInputEvent evt)
    {
        if (CanBeActiveNav())
        {
            if (CanUseCurrentNav)
            {
                UIButtonNavigation tNav = GetNavigationObject(currentNav.owner, direction);
                if (tNav != null)
                {
                    SetUIControlState(currentNav.owner, false);
                    currentNav = tNav;
                    SetUIControlState(currentNav.owner, true);
                }
                else
                {
                    Debug.Log("OnChangeNavigation -> " + direction.ToString() + " no Nav!");
                }
            }
            else
            {
                // With no usable current item, a navigation press first picks an item and moves
                // nowhere.
                FindNextNav();
            }
        }
    }
    /// <summary>
    /// When the app resumes, the input lock is cleared so that a lock left over from before the
    /// pause doesn't block input.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)                                                        //if app resume
        {
            UIManager.instance.ClearInputLock();
        }
    }


}
