/*
 * Shows one character model with a count label and a shoot button. Show spawns the model through
 * ObjectManager and sets m_CharacterBehavior and Count, which SetOrder and Refresh then use, so
 * Show has to run first. Desotry releases the model and removes any canvas components SetOrder
 * added.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// 射击内容提示UI
/// </summary>
public class ShootContentItem : BaseUItem
{
    /// <summary>
    /// 角色数量文本
    /// </summary>
    public Text m_CharacterCountTex;
    /// <summary>
    /// 射击按钮
    /// </summary>
    public Button m_ShootBtn;
    /// <summary>
    /// 父物体
    /// </summary>
    public Transform m_Parent;
    /// <summary>
    /// 角色行为
    /// </summary>
    public CharacterBehavior m_CharacterBehavior { get; set; }
    /// <summary>
    /// 画布
    /// </summary>
    private Canvas m_Canvas;
    /// <summary>
    /// 图形射线
    /// </summary>
    private GraphicRaycaster m_GraphicRaycaster;
    /// <summary>
    /// 角色数量
    /// </summary>
    public int Count { get; set; }

    /// <summary>
    /// 显示UI
    /// </summary>
    public void Show(Character character, int count, UnityAction unityAction)
    {
        m_CharacterCountTex.text = string.Format("x{0}", count);
        Count = count;
        //有皮肤时使用皮肤外形
        string lookName = character.Data.OutLook;
        // The skin look replaces OutLook only when the character is skinned and SkinLook is
        // non-empty.
        if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
        {
            lookName = character.Data.SkinLook;
        }
        GameObject characterObj = Singleton<ObjectManager>.Instance.InstantiateObject(lookName);
        // Parented without keeping its world position; the next line then centres it on m_Parent.
        characterObj.transform.SetParent(m_Parent, false);
        characterObj.transform.localPosition = Vector3.zero;
        m_CharacterBehavior = characterObj.GetComponent<CharacterBehavior>();
        m_CharacterBehavior.InitUI(character, false);
        AddButtonClickListener(m_ShootBtn, unityAction);
    }

    /// <summary>
    /// 设置层级
    /// </summary>
    public void SetOrder()
    {
        // Only during the guide does the item get its own overriding Canvas. The model's
        // SortingGroup is moved to the same layer and order, so the item and its model draw
        // together above other content.
        if(Singleton<GuideManager>.Instance.IsGuide)
        {
            m_Canvas = gameObject.AddComponent<Canvas>();
            m_GraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
            m_Canvas.overrideSorting = true;
            m_Canvas.sortingLayerName = "PopInfo";
            m_Canvas.sortingOrder = 10001;
            m_CharacterBehavior.SortingGroup.sortingLayerName = "PopInfo";
            m_CharacterBehavior.SortingGroup.sortingOrder = 10001;
        }

    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh()
    {
        // Shows Count, which callers may have changed since Show set it.
        m_CharacterCountTex.text = string.Format("x{0}", Count);
    }

    public override void Desotry()
    {
        base.Desotry();
        // The null checks let Desotry run even if Show or SetOrder never did. Clearing the field
        // makes a second call skip the release.
        if (m_CharacterBehavior != null)
        {
            m_CharacterBehavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(m_CharacterBehavior.gameObject);
            m_CharacterBehavior = null;
        }
        if(m_GraphicRaycaster != null)
        {
            Destroy(m_GraphicRaycaster);
        }
        if(m_Canvas != null)
        {
            Destroy(m_Canvas);
        }
    }
}
