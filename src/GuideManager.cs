/*
 * Runs scripted tutorial guides. Requested ids wait in a queue, and Update starts the first of
 * them once the scene has loaded, setting a "Guide_"+id key so it never starts again. Each step
 * runs as a StartEvent coroutine on the GuideStart object, and when its trigger fires it starts a
 * fresh StartEvent for the next step. m_CurIndex, m_AllTargetList and m_AllGuideObjList are shared
 * by these coroutines: each new step undoes the previous step's raised targets and hands, and
 * FinishGuide undoes them and resets the index. Init must run before a guide starts, and the queue
 * only moves when Update is called.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GuideManager : Singleton<GuideManager>
{
    /// <summary>
    /// Root of the guide overlay, taken from GameStart in Init; the mask, text and skip button are
    /// its children named "Mask", "Text" and "Button".
    /// </summary>
    GameObject m_GuideObj;
    //跳过剧情节点按钮
    Button m_CloseBtn;
    //屏蔽或者黑色背景
    Image m_Mask;
    //标题
    Text m_GuidText;
    GuideData m_Data;
    /// <summary>
    /// Index of the next event in the running guide. StartEvent reads it and then increments it,
    /// and FinishGuide resets it to 0, so a new guide always starts at its first event.
    /// </summary>
    int m_CurIndex = 0;
    /// <summary>
    /// Targets whose Canvas was raised for the current step; each StartEvent and FinishGuide
    /// restores them through RemoveTarget and then clears the list.
    /// </summary>
    List<GuideTarget> m_AllTargetList = new List<GuideTarget>();
    /// <summary>
    /// Hand prefabs spawned for the current step; DestoryAllObject returns them to the
    /// ObjectManager pool.
    /// </summary>
    List<GameObject> m_AllGuideObjList = new List<GameObject>();
    /// <summary>
    /// Queue of requested guides. Update only looks at index 0, and StartGuide keeps ids unique
    /// within it.
    /// </summary>
    List<GuideStruct> m_CacheList = new List<GuideStruct>();
    public GuideStruct LastGuide
    {
        get
        {
            return m_LastGuide;
        }
    }
    /// <summary>
    /// The guide most recently started by StartGuideEvent. It is not cleared when that guide
    /// finishes, so FinishGuide can run on it again before the next guide starts.
    /// </summary>
    GuideStruct m_LastGuide = null;

    Coroutine m_Cor = null;

    /// <summary>
    /// True from the first step of a guide until FinishGuide. While it is set, Update only starts a
    /// queued guide if the current one has Replace set.
    /// </summary>
    public bool IsGuide = false;

    Coroutine m_MoveCor = null;
    /// <summary>
    /// Loads the guide table and wires up the overlay. Without a GameStart instance the UI fields
    /// stay null, and any later step that touches them would throw.
    /// </summary>
    public void Init()
    {
        m_Data = Singleton<ConfigManager>.Instance.
        FindDataByName<GuideData>("Assets/GameData/Data/ProtobufData/GuideData.bytes");

        if (MonoSingleton<GameStart>.Instance != null)
        {
            m_GuideObj = MonoSingleton<GameStart>.Instance.m_GuideObj;
            m_Mask = m_GuideObj.transform.Find("Mask").GetComponent<Image>();
            m_GuidText = m_GuideObj.transform.Find("Text").GetComponent<Text>();
            m_CloseBtn = m_GuideObj.transform.Find("Button").GetComponent<Button>();
            // Clearing the listeners first means a repeated Init still leaves exactly one
            // OnClickClose handler.
            m_CloseBtn.onClick.RemoveAllListeners();
            m_CloseBtn.onClick.AddListener(OnClickClose);
        }
    }

    /// <summary>
    /// Only hides the overlay. Coroutines, IsGuide and m_CurIndex are left as they are, so a
    /// running step can show the overlay again.
    /// </summary>
    private void OnClickClose()
    {
        m_GuideObj.SetActive(false);
    }

    /// <summary>
    /// Returns false for an id that is not in the table; otherwise it reports whether the guide's
    /// "Guide_" key is set, which StartGuideEvent does as soon as the guide begins.
    /// </summary>
    public bool IsHaveGuide(int id)
    {
        GuideStruct guideStruct = m_Data.FindeGuideById(id);
        if (guideStruct == null)
        {
            Debug.Log("没有此新手引导" + id);
            return false;
        }
        else
        {

            return Singleton<GamePlayManager>.Instance.IsContainKey("Guide_" + guideStruct.Id);
        }
    }

    /// <summary>
    /// Queues a guide. The request is ignored if the guide has already started (its key is set) or
    /// if the same id is already waiting, so duplicate calls are harmless.
    /// </summary>
    public void StartGuide(int id)
    {
        if (Singleton<GamePlayManager>.Instance.IsContainKey("Guide_" + id) || IsSameId(id))
        {
            return;
        }
        GuideStruct guideStruct = m_Data.FindeGuideById(id);
        if (guideStruct == null)
        {
            Debug.Log("没有此新手引导" + id);
            return;
        }
        else
        {
            m_CacheList.Add(guideStruct);
        }
    }

    bool IsSameId(int id)
    {
        foreach (GuideStruct guideStruct in m_CacheList)
        {
            if (guideStruct.Id == id)
            {
                return true;
            }
        }
        return false;
    }

    public void Update()
    {
        // Polls the head of the queue. Nothing starts before GameMapManager reports the scene as
        // loaded, and later entries wait behind the first one even if the first is blocked.
        if (m_CacheList.Count > 0)
        {
            if (Singleton<GameMapManager>.Instance.AlreadyLoadScene)
            {
                GuideStruct structData = m_CacheList[0];
                if (IsGuide == false)
                {
                    StartGuideEvent(m_CacheList,structData);
                }
                else
                {
                    // A running guide is pre-empted only when it has Replace set; otherwise the
                    // queued guide waits until FinishGuide clears IsGuide.
                    if (m_LastGuide != null && m_LastGuide.Replace == true)
                    {
                        StartGuideEvent(m_CacheList, structData);
                    }
                }
            }
        }
    }

    void StartGuideEvent(List<GuideStruct> list , GuideStruct guideStruct)
    {
        // If any window in NoWindowList is showing, it returns without dequeuing, so Update
        // retries the same guide next time.
        if(guideStruct.NoWindowList != null)
        {
            bool noWindowShown = true;
            foreach(string windowName in guideStruct.NoWindowList)
            {
                if(Singleton<UiManager>.Instance.IsShowWindow(windowName) == true)
                {
                    noWindowShown = false;
                    break;
                }
            }
            if(noWindowShown == false)
            {
                return;
            }
        }
        if (list.Count > 0)
        {
            // The entry is dequeued before the key check, so a guide whose key was set after it
            // was queued is simply dropped.
            list.RemoveAt(0);
        }
        if (Singleton<GamePlayManager>.Instance.IsContainKey("Guide_" + guideStruct.Id) == false)
        {
            // The previous guide is wound down first, which also resets m_CurIndex to 0 for the
            // new guide.
            if (m_LastGuide != null)
            {
                FinishGuide(m_LastGuide);
            }
            MonoSingleton<GuideStart>.Instance.StopAllCoroutines();
            // The key is saved before any step runs, so a guide that is interrupted or fails to
            // find a target is still treated as done.
            Singleton<GamePlayManager>.Instance.SetKey("Guide_" + guideStruct.Id);
            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guideStruct));
            m_LastGuide = guideStruct;
        }
    }

    void DestoryAllObject()
    {
        foreach (GameObject item in m_AllGuideObjList)
        {
            // Kills the looping DOMoveY tween before the hand goes back to the pool, so a reused
            // object is not still moved by an old tween.
            item.transform.DOKill();
            Singleton<ObjectManager>.Instance.ReleaseObject(item);
        }
        m_AllGuideObjList.Clear();
    }

    /// <summary>
    /// Shows one step (guide.GuideEvents[m_CurIndex]) after waitTime seconds and arms its trigger.
    /// The trigger's handler, or the timer branches, start a new StartEvent for the following
    /// index, so a guide is a chain of short coroutines rather than one loop.
    /// </summary>
    IEnumerator StartEvent(GuideStruct guide, float waitTime = 0)
    {
        IsGuide = true;
        //还原控件状态
        foreach (GuideTarget guideTarget in m_AllTargetList)
        {
            RemoveTarget(guideTarget);
        }
        m_AllTargetList.Clear();
        //删除指引物体
        DestoryAllObject();
        if (m_MoveCor != null)
        {
            MonoSingleton<GuideStart>.Instance.StopCoroutine(m_MoveCor);
            m_MoveCor = null;
        }
        yield return new WaitForSeconds(waitTime);
        // Runs when the last step has already been shown, and also right away for a guide with no
        // events.
        if (m_CurIndex >= guide.GuideEvents.Count)
        {
            FinishGuide(guide);
            yield break;
        }

        m_GuideObj.SetActive(true);
        GuideEvent guideEvent = guide.GuideEvents[m_CurIndex];
        m_CurIndex++;
        //遮罩
        m_Mask.gameObject.SetActive(!guideEvent.HideMask);
        if (guideEvent.Black == true)
        {
            m_Mask.color = new Color(0, 0, 0, 0.5f);
        }
        else
        {
            m_Mask.color = new Color(0, 0, 0, 0f);
        }
        //文字
        if (string.IsNullOrEmpty(guideEvent.Text))
        {
            // The text's parent (its panel) is hidden when the step has no text, so an empty box
            // is not shown.
            m_GuidText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_GuidText.transform.parent.gameObject.SetActive(true);
            m_GuidText.text = guideEvent.Text;
        }
        //音效
        MonoSingleton<SoundManager>.Instance.PlayStorySound(guideEvent.Sound);
        List<GuideTargetData> guideTargetDataList = guideEvent.GuideTargetList;
        if (guideTargetDataList != null && guideTargetDataList.Count > 0)
        {
            foreach (GuideTargetData guideTargetData in guideTargetDataList)
            {
                // Targets are handled one after another; a timed trigger below waits inside this
                // loop, so later targets are only set up after earlier ones have had their wait.
                string path = guideTargetData.Path;
                Transform guideTargetObj = FinTarget(guideTargetData.IsUI, path);
                // The search is retried every frame for up to 5 real seconds. realtimeSinceStartup
                // is used so the timeout still runs when Time.timeScale is 0.
                float searchStartTime = Time.realtimeSinceStartup;
                while (guideTargetObj == null && (Time.realtimeSinceStartup - searchStartTime) < 5f)
                {
                    yield return null;
                    guideTargetObj = FinTarget(guideTargetData.IsUI, path);
                }
                if (guideTargetObj == null)
                {
                    Debug.LogError("未找到引导对象：" + guideTargetData.Path);
                    // A missing target ends the whole guide, with none of this event's remaining
                    // targets set up.
                    FinishGuide(guide);
                    yield break;
                }
                else
                {
                    // A non-negative Index swaps the found object for its sibling at that
                    // position, e.g. Index 2 picks the parent's third child, which lets the path
                    // name any child of a list.
                    if (guideTargetData.Index > -1 && guideTargetObj.parent.childCount > 0)
                    {
                        guideTargetObj = guideTargetObj.parent.GetChild(guideTargetData.Index);
                    }
                    //设置控件提前
                    if (guideEvent.Click == true)
                    {
                        // Raises the target's Canvas above the mask so it can be seen and clicked;
                        // only steps with Click set do this.
                        SetTarget(guideTargetObj);
                    }
                    // GUIDE_CLICK, GUIDE_DOWN and GUIDE_PERSIST all send a pointer-down to every
                    // IPointerDownHandler on the target, using a fresh PointerEventData, and can
                    // add a hand. They differ only later, in that Revert sends pointer-up just for
                    // CLICK and DOWN, so a PERSIST target stays pressed.
                    if (guideEvent.GuideType == GuideEnum.GUIDE_CLICK)
                    {
                        //模拟触发按下事件
                        IPointerDownHandler[] pointerDownList = guideTargetObj.GetComponents<IPointerDownHandler>();
                        if (pointerDownList != null)
                        {
                            foreach (IPointerDownHandler it in pointerDownList)
                            {
                                it.OnPointerDown(new PointerEventData(Singleton<UiManager>.Instance.m_EventSystem));
                            }
                        }
                        if (guideEvent.HandType != HandEnum.NoHand)
                        {
                            string handPath = "";
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/DownHand.prefab";
                            }
                            else
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/UpHand.prefab";
                            }
                            GameObject handObj = Singleton<ObjectManager>.Instance.InstantiateObject(handPath);
                            // The hand is put under the mask's parent, so it sits on the overlay
                            // canvas above the mask.
                            handObj.transform.SetParent(m_Mask.transform.parent, false);
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    // A DownHand is placed 0.6 world units above a UI target and
                                    // bobs up by 0.1 and back every 0.5 s, for example between
                                    // y=1.6 and y=1.7 for a target at y=1. An UpHand is placed 0.6
                                    // below and bobs downward.
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, 0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, 0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            else
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, -0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, -0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y - 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            // The hand is recorded so the next step or FinishGuide can kill its
                            // tween and release it.
                            m_AllGuideObjList.Add(handObj);
                        }
                    }
                    else if (guideEvent.GuideType == GuideEnum.GUIDE_DOWN)
                    {
                        //模拟触发按下事件
                        IPointerDownHandler[] pointerDownList = guideTargetObj.GetComponents<IPointerDownHandler>();
                        if (pointerDownList != null)
                        {
                            foreach (IPointerDownHandler it in pointerDownList)
                            {
                                it.OnPointerDown(new PointerEventData(Singleton<UiManager>.Instance.m_EventSystem));
                            }
                        }


                        if (guideEvent.HandType != HandEnum.NoHand)
                        {
                            string handPath = "";
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/DownHand.prefab";
                            }
                            else
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/UpHand.prefab";
                            }
                            GameObject handObj = Singleton<ObjectManager>.Instance.InstantiateObject(handPath);
                            handObj.transform.SetParent(m_Mask.transform.parent, false);
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, 0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, 0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            else
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, -0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, -0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y - 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            m_AllGuideObjList.Add(handObj);
                        }

                    }
                    else if (guideEvent.GuideType == GuideEnum.GUIDE_PERSIST)
                    {
                        //模拟触发按下事件
                        IPointerDownHandler[] pointerDownList = guideTargetObj.GetComponents<IPointerDownHandler>();
                        if (pointerDownList != null)
                        {
                            foreach (IPointerDownHandler it in pointerDownList)
                            {
                                it.OnPointerDown(new PointerEventData(Singleton<UiManager>.Instance.m_EventSystem));
                            }
                        }
                        if (guideEvent.HandType != HandEnum.NoHand)
                        {
                            string handPath = "";
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/DownHand.prefab";
                            }
                            else
                            {
                                handPath = "Assets/GameData/Prefabs/UGUI/Item/UpHand.prefab";
                            }
                            GameObject handObj = Singleton<ObjectManager>.Instance.InstantiateObject(handPath);
                            handObj.transform.SetParent(m_Mask.transform.parent, false);
                            if (guideEvent.HandType == HandEnum.DownHand)
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, 0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, 0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y + 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            else
                            {
                                if (guideTargetData.IsUI == true)
                                {
                                    handObj.transform.position = (guideTargetObj as RectTransform).position + (new Vector3(0, -0.6f, 0));
                                }
                                else
                                {
                                    (handObj.transform as RectTransform).anchoredPosition = (Singleton<UiManager>.Instance.WorldToUIPoint(guideTargetObj.position));
                                    handObj.transform.position += (new Vector3(0, -0.6f, 0));
                                }
                                handObj.transform.DOMoveY(handObj.transform.position.y - 0.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                            }
                            m_AllGuideObjList.Add(handObj);
                        }
                    }
                    // The listener is removed again by RemoveTarget when the target's Canvas was
                    // set through SetTarget, and by ObjectManager when the target goes back to its pool.
                    EventTriggerListener eventTrigger = EventTriggerManager.RegisterEvent(guideTargetObj.gameObject);
                    // Each target gets its own listener, and with several targets each one
                    // registers its own handler, so a click, enter or end-drag on any of them
                    // advances the step.
                    if (guideEvent.GuideTriType == GuideTriEnum.GuideTriTime)
                    {
                        // Timer trigger: after Time seconds, send pointer-up if Revert is set;
                        // after the last target, run the next step.
                        yield return new WaitForSeconds(guideEvent.Time);
                        if (guideEvent.Revert)//模拟触发弹起事件
                        {
                            if (guideEvent.GuideType == GuideEnum.GUIDE_CLICK || guideEvent.GuideType == GuideEnum.GUIDE_DOWN)
                            {
                                IPointerUpHandler[] pointerUpList = guideTargetObj.GetComponents<IPointerUpHandler>();
                                if (pointerUpList != null)
                                {
                                    foreach (IPointerUpHandler it in pointerUpList)
                                    {
                                        it.OnPointerUp(new PointerEventData(Singleton<UiManager>.Instance.m_EventSystem));
                                    }
                                }
                            }
                        }
                        // Only the last target starts the next step, so a timed step with N
                        // targets lasts about N × Time seconds before moving on.
                        if (guideTargetData == guideTargetDataList[guideTargetDataList.Count - 1])
                            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                    }
                    else if (guideEvent.GuideTriType == GuideTriEnum.GuideTriAni)
                    {
                        // In the animation trigger, the pointer-up is sent right away; the step's
                        // own wait happens after the target loop.
                        if (guideEvent.Revert)//模拟触发弹起事件
                        {
                            if (guideEvent.GuideType == GuideEnum.GUIDE_CLICK || guideEvent.GuideType == GuideEnum.GUIDE_DOWN)
                            {
                                IPointerUpHandler[] pointerUpList = guideTargetObj.GetComponents<IPointerUpHandler>();
                                if (pointerUpList != null)
                                {
                                    foreach (IPointerUpHandler it in pointerUpList)
                                    {
                                        it.OnPointerUp(new PointerEventData(Singleton<UiManager>.Instance.m_EventSystem));
                                    }
                                }
                            }
                        }
                    }
                    else if (guideEvent.GuideTriType == GuideTriEnum.GuideTriClick)
                    {
                        // The handler clears itself first so the step can only advance once.
                        // StopAllCoroutines also cancels the still-pending MeanTime wait below, so
                        // a click and the timeout can't both start the next step.
                        eventTrigger.onClick = delegate (BaseEventData eventData, GameObject go, object param1, object param2, object param3)
                        {
                            eventTrigger.onClick = null;
                            MonoSingleton<GuideStart>.Instance.StopAllCoroutines();
                            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                        };
                        // With MeanTime the step also advances by itself after Time seconds if
                        // nobody clicks. The handler is removed first so a late click cannot
                        // advance the step twice.
                        if (guideEvent.MeanTime == true)
                        {
                            yield return new WaitForSeconds(guideEvent.Time);
                            eventTrigger.onClick = null;
                            if (guideTargetData == guideTargetDataList[guideTargetDataList.Count - 1])
                                MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                        }
                    }
                    else if (guideEvent.GuideTriType == GuideTriEnum.GuideTriEnter)
                    {
                        // Works like the click trigger, but advances when the pointer enters the
                        // target.
                        eventTrigger.onEnter = delegate (BaseEventData eventData, GameObject go, object param1, object param2, object param3)
                        {
                            eventTrigger.onEnter = null;
                            MonoSingleton<GuideStart>.Instance.StopAllCoroutines();
                            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                        };
                        if (guideEvent.MeanTime == true)
                        {
                            yield return new WaitForSeconds(guideEvent.Time);
                            eventTrigger.onEnter = null;
                            if (guideTargetData == guideTargetDataList[guideTargetDataList.Count - 1])
                                MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                        }
                    }
                    else if (guideEvent.GuideTriType == GuideTriEnum.GuideTriDrag)
                    {
                        // Finishing the drag clears all three handlers and starts the next step
                        // with guideEvent.Time as its delay, so the drag's effect has time to play
                        // out before the next step appears.
                        eventTrigger.onEndDrag = delegate (BaseEventData eventData, GameObject go, object param1, object param2, object param3)
                        {
                            eventTrigger.onEndDrag = null;
                            eventTrigger.onExit = null;
                            eventTrigger.onUp = null;
                            MonoSingleton<GuideStart>.Instance.StopAllCoroutines();
                            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide, guideEvent.Time));
                        };
                        // Leaving the target, or releasing over it (onUp), forwards the event to
                        // every IEndDragHandler, which ends the drag. The eventData is cast to
                        // PointerEventData for that.
                        eventTrigger.onExit = delegate (BaseEventData eventData, GameObject go, object param1, object param2, object param3) {
                            IEndDragHandler[] endDragList = guideTargetObj.GetComponents<IEndDragHandler>();
                            foreach (IEndDragHandler handler in endDragList)
                            {
                                handler.OnEndDrag((PointerEventData)eventData);
                            }
                        };
                        eventTrigger.onUp = delegate (BaseEventData eventData, GameObject go, object param1, object param2, object param3) {
                            IEndDragHandler[] endDragList = guideTargetObj.GetComponents<IEndDragHandler>();
                            foreach (IEndDragHandler handler in endDragList)
                            {
                                handler.OnEndDrag((PointerEventData)eventData);
                            }
                        };
                        // As with the click trigger, MeanTime lets the drag step time out after
                        // Time seconds and removes all three handlers before moving on.
                        if (guideEvent.MeanTime == true)
                        {
                            yield return new WaitForSeconds(guideEvent.Time);
                            eventTrigger.onEndDrag = null;
                            eventTrigger.onExit = null;
                            eventTrigger.onUp = null;
                            if (guideTargetData == guideTargetDataList[guideTargetDataList.Count - 1])
                                MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                        }
                    }
                }
            }
            // Animation steps wait Time seconds once, after all targets are set up, and then move
            // on.
            if (guideEvent.GuideTriType == GuideTriEnum.GuideTriAni)
            {
                yield return new WaitForSeconds(guideEvent.Time);
                MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
                yield break;
            }
        }
        else
        {
            // A step with no targets, such as a text or sound-only step, shows for Time seconds
            // and then moves on.
            yield return new WaitForSeconds(guideEvent.Time);
            MonoSingleton<GuideStart>.Instance.StartCoroutine(StartEvent(guide));
        }
    }

    /// <summary>
    /// UI targets are looked up under UiManager's WndRoot and everything else under ObjectManager's
    /// SceneObject. Transform.Find takes a "/"-separated path relative to that root and returns
    /// null when nothing matches.
    /// </summary>
    Transform FinTarget(bool isUI, string path)
    {
        if (isUI)
        {
            return Singleton<UiManager>.Instance.WndRoot.Find(path);
        }
        else
        {
            return Singleton<ObjectManager>.Instance.SceneObject.Find(path);
        }
    }

    /// <summary>
    /// 结束当前引导
    /// </summary>
    public void FinishCurGuide()
    {
        if (m_LastGuide != null)
        {
            FinishGuide(m_LastGuide);
        }
    }

    /// <summary>
    /// This stops every step coroutine, including the one that called it, and restores the target
    /// canvases and releases the hands of the last step, as the next StartEvent would.
    /// </summary>
    void FinishGuide(GuideStruct guide)
    {
        // Stopping every coroutine on GuideStart also stops any timed or MeanTime wait, so nothing
        // from the finished guide starts another step afterwards.
        MonoSingleton<GuideStart>.Instance.StopAllCoroutines();
        foreach (GuideTarget guideTarget in m_AllTargetList)
        {
            RemoveTarget(guideTarget);
        }
        m_AllTargetList.Clear();
        DestoryAllObject();
        // Clearing IsGuide lets Update start the next queued guide without needing Replace.
        IsGuide = false;
        m_CurIndex = 0;
        if (IsGuide == false)
        {
            m_GuideObj.SetActive(false);
        }
    }

    /// <summary>
    /// Makes a target draw above the guide mask by giving it an overriding Canvas on the "PopInfo"
    /// layer at order 10000, and records how to undo that in a GuideTarget.
    /// </summary>
    public void SetTarget(Transform target)
    {
        if (target == null)
        {
            Debug.LogError("引导目标为空！");
            return;
        }
        if (target.name == "GoButton")//只针对爆炸魔塔子弹做指引，不然初始化爆炸魔塔数量错误
        {
            BattleUi battleUiwnd = Singleton<UiManager>.Instance.FindWndByName<BattleUi>("BattleUi.prefab");
            if (battleUiwnd != null)
            {
                battleUiwnd.ShowShootOrder();
            }
        }
        GuideTarget guideTarget = new GuideTarget();
        guideTarget.Canvas = target.gameObject.GetComponent<Canvas>();
        // With no Canvas of its own, one is added together with a GraphicRaycaster, because a
        // nested Canvas needs its own raycaster for the target to keep receiving clicks.
        if (guideTarget.Canvas == null)
        {
            guideTarget.IsHaveOrigin = false;
            guideTarget.Canvas = target.gameObject.AddComponent<Canvas>();
            guideTarget.GraphicRaycaster = target.gameObject.AddComponent<GraphicRaycaster>();
        }
        else
        {
            // An existing Canvas keeps its original sorting layer and order here so RemoveTarget
            // can restore them; its overrideSorting flag is not recorded.
            guideTarget.IsHaveOrigin = true;
            guideTarget.OriginSortLayer = guideTarget.Canvas.sortingLayerName;
            guideTarget.OriginSortOrder = guideTarget.Canvas.sortingOrder;
        }
        guideTarget.Canvas.overrideSorting = true;
        guideTarget.Canvas.sortingLayerName = "PopInfo";
        guideTarget.Canvas.sortingOrder = 10000;
        m_AllTargetList.Add(guideTarget);
    }

    /// <summary>
    /// Undoes SetTarget. It removes the EventTriggerListener on the target, then either destroys
    /// the Canvas and raycaster that SetTarget added or restores the saved sorting of the Canvas
    /// that was already there.
    /// </summary>
    private void RemoveTarget(GuideTarget guideTarget)
    {
        if (guideTarget != null)
        {
            if (guideTarget.Canvas != null)
            {
                EventTriggerListener listener = guideTarget.Canvas.gameObject.GetComponent<EventTriggerListener>();
                if (listener != null)
                {
                    GameObject.Destroy(listener);
                }
                if (guideTarget.IsHaveOrigin == false)
                {
                    GameObject.Destroy(guideTarget.GraphicRaycaster);
                    GameObject.Destroy(guideTarget.Canvas);
                }
                else
                {
                    guideTarget.Canvas.sortingLayerName = guideTarget.OriginSortLayer;
                    guideTarget.Canvas.sortingOrder = guideTarget.OriginSortOrder;
                }
            }
        }
    }
}

/// <summary>
/// Undo record for one raised target, created by SetTarget and consumed by RemoveTarget.
/// </summary>
public class GuideTarget
{
    /// <summary>
    /// True when the Canvas was already on the target, meaning it gets restored rather than
    /// destroyed.
    /// </summary>
    public bool IsHaveOrigin;
    public Canvas Canvas;
    public GraphicRaycaster GraphicRaycaster;
    public string OriginSortLayer;
    public int OriginSortOrder;
}
