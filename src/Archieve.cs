/// <summary>
/// 成就数据
/// Progress of one achievement. Init subscribes it to the GameMessage handler that its row's Cond
/// names; counts and amounts add up, levels and stages are taken as reached. Once rows unlock the
/// skin of character Award, the others pay Award crystals and start again.
/// </summary>
public class Archieve
{
    /// <summary>
    /// 成就基础数据
    /// </summary>
    public ArchieveBase Data;

    /// <summary>
    /// 当前进度
    /// </summary>
    public decimal CurPlan;

    public void Init(ArchieveBase data, float val)
    {
        Init(data, (decimal)val);
    }

    public void Init(ArchieveBase data, int val)
    {
        Init(data, (decimal)val);
    }

    public void Init(ArchieveBase data, decimal val)
    {
        Data = data;
        CurPlan = val;
        switch ((CondEnum)Data.Cond)
        {
            case CondEnum.Composite:
                GameMessage.CompositeHandler += OnCount;
                break;
            case CondEnum.KillEnemy:
                GameMessage.KillEnemyHandler += OnCount;
                break;
            case CondEnum.Launch:
                GameMessage.LaunchHandler += OnCount;
                break;
            case CondEnum.ShowAd:
                GameMessage.ShowAdHandler += OnCount;
                break;
            case CondEnum.ClickElf:
                GameMessage.ClickElfHandler += OnCount;
                break;
            case CondEnum.ConsumeMojing:
                GameMessage.ConsumeMojingHandler += OnAdd;
                break;
            case CondEnum.AwardGold:
                GameMessage.AwardGoldHandler += OnAdd;
                break;
            case CondEnum.OnlineTime:
                GameMessage.OnlineTimeHandler += OnAddInt;
                break;
            case CondEnum.GameTime:
                GameMessage.GameTimeHandler += OnAddInt;
                break;
            case CondEnum.MowangLevel:
                GameMessage.MowangLevelHandler += OnReach;
                break;
            case CondEnum.BattleLevel:
                GameMessage.BattleLevelHandler += OnReach;
                break;
            case CondEnum.LastLevel:
                GameMessage.LastLevelHandler += OnReach;
                break;
        }
    }

    private void OnCount()
    {
        OnAdd(1);
    }

    private void OnAddInt(int val)
    {
        OnAdd(val);
    }

    private void OnAdd(decimal val)
    {
        SetPlan(CurPlan + val);
    }

    private void OnReach(int val)
    {
        if (val > CurPlan)
        {
            SetPlan(val);
        }
    }

    /// <summary>
    /// An achievement dropped from GamePlayManager.ArchieveDic (a reload or a new game) leaves its
    /// handler on the first message it gets, so it no longer counts.
    /// </summary>
    private void SetPlan(decimal val)
    {
        if (!Singleton<GamePlayManager>.Instance.ArchieveDic.ContainsValue(this))
        {
            GameMessage.CompositeHandler -= OnCount;
            GameMessage.KillEnemyHandler -= OnCount;
            GameMessage.LaunchHandler -= OnCount;
            GameMessage.ShowAdHandler -= OnCount;
            GameMessage.ClickElfHandler -= OnCount;
            GameMessage.ConsumeMojingHandler -= OnAdd;
            GameMessage.AwardGoldHandler -= OnAdd;
            GameMessage.OnlineTimeHandler -= OnAddInt;
            GameMessage.GameTimeHandler -= OnAddInt;
            GameMessage.MowangLevelHandler -= OnReach;
            GameMessage.BattleLevelHandler -= OnReach;
            GameMessage.LastLevelHandler -= OnReach;
            return;
        }
        bool finish = IsFinish();
        CurPlan = val;
        if (!finish && IsFinish() && Singleton<GamePlayManager>.Instance.ArchieveFinishAction != null)
        {
            Singleton<GamePlayManager>.Instance.ArchieveFinishAction();
        }
    }

    public bool IsFinish()
    {
        return CurPlan >= Data.Value;
    }

    /// <summary>
    /// 是否已领取 (only Once rows are kept as claimed)
    /// </summary>
    public bool IsGetAward()
    {
        return Singleton<GamePlayManager>.Instance.AllAlreadyAwardList.Contains((uint)Data.Id);
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetAward()
    {
        if (!IsFinish())
        {
            return;
        }
        if (Data.Once)
        {
            if (IsGetAward())
            {
                return;
            }
            Singleton<GamePlayManager>.Instance.AllAlreadyAwardList.Add((uint)Data.Id);
            Singleton<GamePlayManager>.Instance.AllUnLockSkin.Add(Data.Award);
        }
        else
        {
            CurPlan -= Data.Value;
            Singleton<GamePlayManager>.Instance.AddMojing((ulong)Data.Award);
        }
        Singleton<ArchiveManager>.Instance.SaveGlobal();
    }
}
