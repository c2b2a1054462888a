/*
 * Shows one character-collection entry. For each id in the entry, a character model is taken from
 * ObjectManager, placed at the matching slot under m_Parent and kept in m_AllCharacter, so Desotry
 * can destroy and release it later. Characters already composited appear with their look and name,
 * or with their skin look and skin name when a skin is set. The others show their slot object, the
 * name "？？？" and a model initialized with the extra true flag. The reward button appears only when
 * every character is composited and the entry's CharacterIllDic value is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterIllItem : BaseUItem
{
    public Text m_NameTex;
    public Transform m_Parent;
    public List<Transform> m_AllPosList;
    public List<Text> m_AllNameList;
    public Button m_AwardBtn;
    public Text m_AwardText;

    private List<CharacterBehavior> m_AllCharacter=new List<CharacterBehavior>();
    public void Show(CharacterIlluBase characterIlluBase, UnityEngine.Events.UnityAction unityAction)
    {
        m_NameTex.text = characterIlluBase.Name;

        m_AwardText.text = GameGlobalManager.NumUnit(characterIlluBase.Award);

        bool isAll = true;
        // m_AllPosList and m_AllNameList are indexed in step with IdList, so both need at least as
        // many entries as the entry has ids.
        for (int i = 0; i < characterIlluBase.IdList.Count; i++)
        {
            if (GamePlayManager.Instance.IsCompositeAlready(characterIlluBase.IdList[i]))
            {
                m_AllPosList[i].gameObject.SetActive(false);

                Character character = GamePlayManager.Instance.FinCharacter(characterIlluBase.IdList[i]);

                string skin = character.Data.OutLook;

                // The skin look is used only when the character has a skin set and its SkinLook is
                // non-empty; otherwise OutLook is used. The same test picks the name further down.
                if(character.IsSkin&&!string.IsNullOrEmpty(character.Data.SkinLook))
                {
                    skin = character.Data.SkinLook;
                }

                var go = ObjectManager.Instance.InstantiateObject(skin, false);

                go.transform.SetParent(m_Parent,false);

                go.transform.position = m_AllPosList[i].position;

                CharacterBehavior behavior = go.GetComponent<CharacterBehavior>();

                behavior.InitUI(character);

                // This lowers the model by half its renderer's world-space height. For example, a
                // model 2 units tall ends 1 unit below the slot position.
                behavior.transform.position -= Vector3.up * behavior.Render.bounds.size.y / 2;
                m_AllCharacter.Add(behavior);

                m_AllNameList[i].text = character.Data.Name;

                if (character.IsSkin && !string.IsNullOrEmpty(character.Data.SkinLook))
                {
                    m_AllNameList[i].text = character.Data.SkinName;
                }
            }
            else
            {
                m_AllPosList[i].gameObject.SetActive(true);

                m_AllNameList[i].text = "？？？";

                isAll = false;

                Character character = GamePlayManager.Instance.FinCharacter(characterIlluBase.IdList[i]);
                var go = ObjectManager.Instance.InstantiateObject(character.Data.OutLook, false);

                go.transform.SetParent(m_Parent, false);

                go.transform.position = m_AllPosList[i].position;

                CharacterBehavior behavior = go.GetComponent<CharacterBehavior>();

                behavior.InitUI(character, true);

                behavior.transform.position -= Vector3.up * behavior.Render.bounds.size.y / 2;
                m_AllCharacter.Add(behavior);
            }
        }

        // isAll stays true only if no id took the not-composited branch. An entry with no ids
        // therefore counts as complete.
        if (isAll)
        {
            // A true value counts as the reward already taken, so the button stays hidden.
            if (GamePlayManager.Instance.CharacterIllDic[characterIlluBase.Id])
            {
                m_AwardBtn.gameObject.SetActive(false);
            }
            else
            {
                m_AwardBtn.gameObject.SetActive(true);

                // After claiming, the caller's action runs and the button hides itself, so this
                // view offers no second claim.
                AddButtonClickListener(m_AwardBtn, () =>
                {
                    GamePlayManager.Instance.CharacterIllAward(characterIlluBase);
                    unityAction?.Invoke();
                    m_AwardBtn.gameObject.SetActive(false);
                });
            }
        }
        else
        {
            m_AwardBtn.gameObject.SetActive(false);
            AddButtonClickListener(m_AwardBtn,()=> { GameGlobalManager.OpenHint(LanguageManager.Instance.GetWordById(21)); });
        }
    }

    /// <summary>
    /// Each spawned model gets its own Destory call before its GameObject is released to
    /// ObjectManager. The list is then cleared, because Show only appends to it.
    /// </summary>
    public override void Desotry()
    {
        foreach(var behavior in m_AllCharacter)
        {
            behavior.Destory();

            ObjectManager.Instance.ReleaseObject(behavior.gameObject);
        }
        m_AllCharacter.Clear();
    }
}
