/*
 * Fills one monster entry: its name and model when found or a placeholder otherwise, the kill
 * count, and the gold reward that can be claimed. Claiming calls AwardKillMonster and the caller's
 * callback, then calls Show again to redraw the entry.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MonsterIllItem : BaseUItem
{
    public Text m_NameText;
    public Text m_CountTex;
    public GameObject m_NoFindObj;
    public Button m_AwardBtn;
    public Text m_GoldText;
    public Transform m_Parent;

    private MonsterBehavior m_MonsterBehavior;

    public void Show(MonsterIlluBase monsterIlluBase, UnityAction unityAction)
    {
        // Clears any model from the previous Show, since the award button calls Show again on the
        // same item.
        DestoryMonster();
        MonsterBase monsterBase = Singleton<BattleManager>.Instance.m_MonsterData.FindMonster(monsterIlluBase.MonsterID);
        if (Singleton<GamePlayManager>.Instance.IsFindMonster(monsterIlluBase.MonsterID))
        {
            m_NameText.text = monsterBase.Name;
            m_NoFindObj.SetActive(false);
            var gameObj = Singleton<ObjectManager>.Instance.InstantiateObject(monsterBase.OutLook);
            gameObj.transform.SetParent(m_Parent, false);
            gameObj.transform.SetAsFirstSibling();
            gameObj.transform.localPosition = Vector3.zero;
            m_MonsterBehavior = gameObj.GetComponent<MonsterBehavior>();
            m_MonsterBehavior.InitUI(false);
            // The model is placed at the parent's origin, then lowered by half its renderer
            // height.
            gameObj.transform.position -= Vector3.up * m_MonsterBehavior.Render.bounds.size.y / 2f;
        }
        else
        {
            m_NameText.text = "？？？";
            m_NoFindObj.SetActive(true);
        }

        int count = Singleton<GamePlayManager>.Instance.GetKillMonsterCount(monsterIlluBase.MonsterID);
        m_CountTex.text = string.Format("x{0}", count);
        int awardMount = 0;
        // Reward units are kills / 100 for TowardCity and kills / 10 for Boss, by integer
        // division; other types get none. A Boss with 25 kills and Award 50 gives 2 units, or 100
        // gold.
        if (monsterIlluBase.MonsterType == MonsterEnum.TowardCity)
        {
            awardMount = count / 100;
        }
        else if (monsterIlluBase.MonsterType == MonsterEnum.Boss)
        {
            awardMount = count / 10;
        }
        // Both factors are widened to ulong before multiplying.
        ulong gold = (ulong)monsterIlluBase.Award * (ulong)awardMount;
        m_GoldText.text = GameGlobalManager.NumUnit(gold, true);

        if (awardMount > 0)
        {
            m_AwardBtn.gameObject.SetActive(true);
            AddButtonClickListener(m_AwardBtn, () => {
                Singleton<GamePlayManager>.Instance.AwardKillMonster(monsterIlluBase.MonsterID, monsterIlluBase.MonsterType, gold);
                if (unityAction != null)
                {
                    unityAction();
                }
                // Shows again with the same data and callback, so count, gold and button reflect
                // the award.
                Show(monsterIlluBase, unityAction);
            });
        }
        else
        {
            m_AwardBtn.gameObject.SetActive(false);
        }
    }

    private void DestoryMonster()
    {
        if (m_MonsterBehavior != null)
        {
            m_MonsterBehavior.Destory();
            Singleton<ObjectManager>.Instance.ReleaseObject(m_MonsterBehavior.gameObject);
            m_MonsterBehavior = null;
        }
    }

    public override void Desotry()
    {
        base.Desotry();
        DestoryMonster();
    }
}
