/*
 * Drives one upgrade row in three modes, chosen by which Show overload runs: a character (gold
 * cost, preview model, lock, battle and skin toggles), a production entry (Mojing cost) or a
 * battle entry (gold or Mojing by its CostType). Each Show stores its data, fills the texts
 * through the matching Refresh method, wires the upgrade button and registers pointer down and up
 * handlers on it. Update turns a held press into repeated calls of the same action. Desotry undoes
 * the handlers, data and preview model.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using EventTriggerType = UnityEngine.EventSystems.EventTriggerType;
using BaseEventData = UnityEngine.EventSystems.BaseEventData;

public class CulItem : BaseUItem
{
    /// <summary>
    /// In character mode the icon is hidden, but its position still anchors the preview model built
    /// by CreateCharacter.
    /// </summary>
    public Image m_Icon;
    public Text m_NameTex;
    public Text m_DesTex;
    public Text m_ContentTex;

    /// <summary>
    /// Hidden once the maximum level is reached; Update checks its active state, so hiding it also
    /// stops hold-to-repeat.
    /// </summary>
    public Button m_UpBtn;

    public GameObject m_MojingObj;
    public GameObject m_GoldObj;
    public Text m_UpText;
    public Text m_ValueText;

    public Toggle m_LockTog;
    public Toggle m_NoBattleTog;
    public Text m_SpecialText;

    public GameObject m_AlreadyObj;

    public GameObject m_SkinTogObj;
    public Toggle m_SkinTog;

    /// <summary>
    /// The upgrade action given to Show, kept apart from the button listener so Update can invoke
    /// it while the button is held.
    /// </summary>
    private UnityAction m_BtnAction;

    /// <summary>
    /// True between pointer down and pointer up on the upgrade button; m_CurPointTime accumulates
    /// how long it has been held.
    /// </summary>
    private bool m_PointerDowning;
    private float m_CurPointTime;

    private EventTriggerListener m_EventTriggerListener;

    /// <summary>
    /// Preview model currently parented under this item; released before a new one is built and
    /// again in Desotry.
    /// </summary>
    private CharacterBehavior m_CurCharacter;

    /// <summary>
    /// Each Show overload sets one of these three fields; Desotry clears all three.
    /// </summary>
    private ProductCulData ProductCulData;
    private BattleCulData BattleCulData;

    private Character Character;

    void Update()
    {
        // Hold-to-repeat is off while GuideManager reports IsGuide.
        if (!Singleton<GuideManager>.Instance.IsGuide)
        {
            if (m_PointerDowning && m_BtnAction != null && m_UpBtn.gameObject.activeSelf)
            {
                m_CurPointTime += Time.deltaTime;
                // After one second of holding the action fires, then the timer is set back to 0.9
                // so it fires again every 0.1 seconds: a 1.25 s hold gives calls at about 1.0, 1.1
                // and 1.2 s.
                if (m_CurPointTime >= 1f)
                {
                    m_BtnAction();
                    m_CurPointTime = .9f;
                }
            }
        }

        // Battle entry 10 has its content text reformatted every frame with
        // GamePlayManager.PartyNightTime, replacing the text RefreshBattle set.
        if (BattleCulData != null && BattleCulData.Id == 10)
        {
            m_ContentTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(22), Singleton<LanguageManager>.Instance.GetWordByContent(BattleCulData.Content), Singleton<GamePlayManager>.Instance.PartyNightTime);
        }
    }

    public void Show(Character character, UnityAction unityAction)
    {
        Character = character;
        RefreshCharacter();

        m_Icon.gameObject.SetActive(false);

        // Characters are always priced in gold, so the Mojing cost badge is hidden.
        m_MojingObj.SetActive(false);
        m_GoldObj.SetActive(true);

        AddButtonClickListener(m_UpBtn, unityAction);

        AddToggleClickListener(m_LockTog, OnTogLock);
        AddToggleClickListener(m_NoBattleTog, OnTogIsNoBattle);
        AddToggleClickListener(m_SkinTog, OnTogIsSkin);

        m_BtnAction = unityAction;

        // The same listener gets onDown and onUp, so holding the button feeds Update's repeat
        // timer.
        m_EventTriggerListener = EventTriggerManager.RegisterEvent(m_UpBtn.gameObject, null, null, null);
        m_EventTriggerListener.onDown = OnPointerDown;
        m_EventTriggerListener.onUp = OnPointerUp;

        CreateCharacter(character);
    }

    void OnTogLock(bool ison)
    {
        // Each toggle handler writes straight to the character and saves global data at once.
        Character.LockAutoCom = ison;
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    void OnTogIsNoBattle(bool ison)
    {
        // Inverted: a toggle that is on means the character takes part in battle, so IsNoBattle
        // stores the opposite, and RefreshCharacter reads it back negated.
        Character.IsNoBattle = !ison;
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }

    void OnTogIsSkin(bool ison)
    {
        // Order matters: the flag is set first so CreateCharacter picks the SkinLook path, and
        // RefreshCharacter runs last to switch the name to SkinName or back.
        Character.IsSkin = ison;
        Singleton<GamePlayManager>.Instance.CreateMain();
        CreateCharacter(Character);
        Singleton<ArchiveManager>.Instance.SaveGlobal();
        RefreshCharacter();
    }

    public void RefreshCharacter()
    {
        // Lock and battle toggles are shown only in character mode; RefreshProduct and
        // RefreshBattle hide their parents.
        m_LockTog.transform.parent.gameObject.SetActive(true);
        m_NoBattleTog.transform.parent.gameObject.SetActive(true);
        m_LockTog.isOn = Character.LockAutoCom;
        m_NoBattleTog.isOn = !Character.IsNoBattle;
        m_NameTex.text = Character.Data.Name;
        m_SpecialText.text = Character.GetSpecialDes();
        m_ContentTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(23), GameGlobalManager.NumUnit(Character.Atk, true), Character.Data.Durability);

        // The skin toggle appears only when the character has a SkinLook and its Data.Id is in
        // AllUnLockSkin; otherwise it is hidden and the normal name stays.
        if (!string.IsNullOrEmpty(Character.Data.SkinLook) && Singleton<GamePlayManager>.Instance.AllUnLockSkin.Contains(Character.Data.Id))
        {
            m_SkinTogObj.SetActive(true);

            m_SkinTog.isOn = Character.IsSkin;
            if (m_SkinTog.isOn)
            {
                m_NameTex.text = Character.Data.SkinName;
            }
        }
        else
        {
            m_SkinTogObj.SetActive(false);
        }

        // Upgrade cost is UpGold times the current level, so UpGold 100 at level 3 costs 300. The
        // cost is wrapped in a color tag when it exceeds Gold.
        if ((ulong)(Character.Data.UpGold * Character.Level) > Singleton<GamePlayManager>.Instance.Gold)
        {
            m_ValueText.text = string.Format("<color=#DC143C>{0}</color>", GameGlobalManager.NumUnit(Character.Data.UpGold * Character.Level, true));
        }
        else
        {
            m_ValueText.text = GameGlobalManager.NumUnit(Character.Data.UpGold * Character.Level, true);
        }
        m_UpText.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(24), GameGlobalManager.NumUnit(Character.Data.AttackGoUp, true));
        m_DesTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(25), Character.Level, Character.Data.UpCount);


        // At or above Data.UpCount the upgrade button is swapped for m_AlreadyObj.
        if (Character.Level >= Character.Data.UpCount)
        {
            m_UpBtn.gameObject.SetActive(false);
            m_AlreadyObj.SetActive(true);
        }
        else
        {
            m_UpBtn.gameObject.SetActive(true);
            m_AlreadyObj.SetActive(false);
        }
    }

    private void CreateCharacter(Character character)
    {
        // Releases the previous preview first, so rebuilding after a skin change leaves only one
        // model.
        if (m_CurCharacter != null)
        {
            Singleton<ObjectManager>.Instance.ReleaseObject(m_CurCharacter.gameObject);
            m_CurCharacter = null;
        }
        string path = character.Data.OutLook;
        // The skin look is used only when IsSkin is set and SkinLook is not empty; otherwise
        // OutLook.
        if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
        {
            path = character.Data.SkinLook;
        }
        var charGameObj = Singleton<ObjectManager>.Instance.InstantiateObject(path);
        // Parented without keeping world position, then moved onto the icon and lowered by half
        // its renderer height, so a 2-unit tall renderer ends 1 unit below the icon position.
        charGameObj.transform.SetParent(transform, false);
        charGameObj.transform.position = m_Icon.transform.position;
        m_CurCharacter = charGameObj.GetComponent<CharacterBehavior>();
        m_CurCharacter.InitUI(character, false);
        m_CurCharacter.transform.position -= Vector3.up * m_CurCharacter.Render.bounds.size.y / 2f;
    }

    public void Show(ProductCulData productCulData, UnityAction unityAction)
    {
        ProductCulData = productCulData;

        m_Icon.gameObject.SetActive(true);
        ChangeImageSprite(productCulData.IconPath, m_Icon);
        m_DesTex.gameObject.SetActive(true);

        // Production entries are always priced in Mojing.
        m_MojingObj.SetActive(true);
        m_GoldObj.SetActive(false);

        RefreshProduct();
        AddButtonClickListener(m_UpBtn, unityAction);

        m_EventTriggerListener = EventTriggerManager.RegisterEvent(m_UpBtn.gameObject, null, null, null);
        m_EventTriggerListener.onDown = OnPointerDown;
        m_EventTriggerListener.onUp = OnPointerUp;

        m_BtnAction = unityAction;
    }

    public void RefreshProduct()
    {
        m_LockTog.transform.parent.gameObject.SetActive(false);
        m_NoBattleTog.transform.parent.gameObject.SetActive(false);
        // Current level of this entry, read from CurProductCulDic by Id; it scales the cost below.
        int CurLevel = Singleton<GamePlayManager>.Instance.CurProductCulDic[ProductCulData.Id];
        m_NameTex.text = ProductCulData.Name;

        // Entries 5 and 4 with a current value of 0 show fixed language texts 26 and 28, and
        // format entry 27 with 60 instead of the data's own texts.
        if (Singleton<GamePlayManager>.Instance.GetProtuctCulVal((ProductCulEnum)ProductCulData.Id) == 0 && (ProductCulData.Id == 5 || ProductCulData.Id == 4))
        {
            if (ProductCulData.Id == 5)
            {
                m_ContentTex.text = Singleton<LanguageManager>.Instance.GetWordById(26);
                m_UpText.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(27), 60);
            }
            else if (ProductCulData.Id == 4)
            {
                m_ContentTex.text = Singleton<LanguageManager>.Instance.GetWordById(28);
                m_UpText.text = string.Format(Singleton<LanguageManager>.Instance.GetWordById(27), 60);
            }
        }
        else
        {
            // Entry 1 displays its value plus 6; other entries show GetProtuctCulVal as it is.
            if (ProductCulData.Id == 1)
            {
                m_ContentTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(ProductCulData.Content), Singleton<GamePlayManager>.Instance.GetProtuctCulVal((ProductCulEnum)ProductCulData.Id) + 6);
            }
            else
            {
                m_ContentTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(ProductCulData.Content), Singleton<GamePlayManager>.Instance.GetProtuctCulVal((ProductCulEnum)ProductCulData.Id));
            }
            m_UpText.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(ProductCulData.FunContent), ProductCulData.Value);
        }
        // Cost grows linearly as BaseCost + AddCost * level, so 50 + 20 * 3 = 110. That cost is
        // compared with Mojing and colored when it is higher.
        if ((ulong)(ProductCulData.BaseCost + (ProductCulData.AddCost * CurLevel)) > Singleton<GamePlayManager>.Instance.Mojing)
        {
            m_ValueText.text = string.Format("<color=#DC143C>{0}</color>", GameGlobalManager.NumUnit(ProductCulData.BaseCost + (ProductCulData.AddCost * CurLevel), true));
        }
        else
        {
            m_ValueText.text = GameGlobalManager.NumUnit(ProductCulData.BaseCost + (ProductCulData.AddCost * CurLevel), true);
        }
        m_DesTex.text = ProductCulData.Des;

        // An UpCount of 0 or less means no cap, so the button stays visible.
        if (ProductCulData.UpCount > 0 && Singleton<GamePlayManager>.Instance.CurProductCulDic[ProductCulData.Id] >= ProductCulData.UpCount)
        {
            m_UpBtn.gameObject.SetActive(false);
            m_AlreadyObj.SetActive(true);
        }
        else
        {
            m_UpBtn.gameObject.SetActive(true);
            m_AlreadyObj.SetActive(false);
        }
    }

    public void Show(BattleCulData battleCulData, UnityAction unityAction)
    {
        BattleCulData = battleCulData;

        m_Icon.gameObject.SetActive(true);
        ChangeImageSprite(battleCulData.IconPath, m_Icon);
        m_DesTex.gameObject.SetActive(true);

        // Only Gold and Mojing set the badges; any other CostType leaves them as they were.
        if (battleCulData.CostType == CostEnum.Gold)
        {
            m_MojingObj.SetActive(false);
            m_GoldObj.SetActive(true);
        }
        else if (battleCulData.CostType == CostEnum.Mojing)
        {
            m_MojingObj.SetActive(true);
            m_GoldObj.SetActive(false);
        }

        RefreshBattle();
        AddButtonClickListener(m_UpBtn, unityAction);

        m_EventTriggerListener = EventTriggerManager.RegisterEvent(m_UpBtn.gameObject, null, null, null);
        m_EventTriggerListener.onDown = OnPointerDown;
        m_EventTriggerListener.onUp = OnPointerUp;

        m_BtnAction = unityAction;
    }

    public void RefreshBattle()
    {
        m_LockTog.transform.parent.gameObject.SetActive(false);
        m_NoBattleTog.transform.parent.gameObject.SetActive(false);
        int CurLevel = Singleton<GamePlayManager>.Instance.CurBattleCulDic[BattleCulData.Id];
        m_NameTex.text = BattleCulData.Name;
        m_ContentTex.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(BattleCulData.Content), Singleton<GamePlayManager>.Instance.GetBattleCulVal((BattleCulEnum)BattleCulData.Id));

        // Uses the same linear cost as products, checked against Gold or Mojing by CostType; for
        // any other type m_ValueText keeps its previous text.
        if (BattleCulData.CostType == CostEnum.Gold)
        {
            if ((ulong)(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel)) > Singleton<GamePlayManager>.Instance.Gold)
            {
                m_ValueText.text = string.Format("<color=#DC143C>{0}</color>", GameGlobalManager.NumUnit(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel), true));
            }
            else
            {
                m_ValueText.text = GameGlobalManager.NumUnit(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel), true);
            }
        }
        else if (BattleCulData.CostType == CostEnum.Mojing)
        {
            if ((ulong)(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel)) > Singleton<GamePlayManager>.Instance.Mojing)
            {
                m_ValueText.text = string.Format("<color=#DC143C>{0}</color>", GameGlobalManager.NumUnit(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel), true));
            }
            else
            {
                m_ValueText.text = GameGlobalManager.NumUnit(BattleCulData.BaseCost + (BattleCulData.AddCost * CurLevel), true);
            }
        }
        m_UpText.text = string.Format(Singleton<LanguageManager>.Instance.GetWordByContent(BattleCulData.FunContent), BattleCulData.Value);
        m_DesTex.text = BattleCulData.Des;

        // As with products, an UpCount of 0 or less leaves the entry uncapped.
        if (BattleCulData.UpCount > 0 && Singleton<GamePlayManager>.Instance.CurBattleCulDic[BattleCulData.Id] >= BattleCulData.UpCount)
        {
            m_UpBtn.gameObject.SetActive(false);
            m_AlreadyObj.SetActive(true);
        }
        else
        {
            m_UpBtn.gameObject.SetActive(true);
            m_AlreadyObj.SetActive(false);
        }
    }

    public override void Desotry()
    {
        // Hold state is reset and the pointer handlers detached first, so Update has nothing to
        // repeat.
        m_PointerDowning = false;
        m_CurPointTime = 0f;
        if (m_EventTriggerListener != null)
        {
            m_EventTriggerListener.onDown = null;
            m_EventTriggerListener.onUp = null;
        }
        ProductCulData = null;
        Character = null;
        BattleCulData = null;
        base.Desotry();
        // The preview model is destroyed and released after base.Desotry; only character mode
        // creates one.
        if (m_CurCharacter != null)
        {
            m_CurCharacter.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(m_CurCharacter.gameObject);
            m_CurCharacter = null;
        }
    }

    public void OnPointerDown(BaseEventData eventData, GameObject go, object param1 = null, object param2 = null, object param3 = null)
    {
        m_PointerDowning = true;
    }
    public void OnPointerUp(BaseEventData eventData, GameObject go, object param1 = null, object param2 = null, object param3 = null)
    {
        // Releasing resets the timer, so the next hold again waits a full second.
        m_PointerDowning = false;
        m_CurPointTime = 0f;
    }
}
