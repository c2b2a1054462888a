/*
 * Works out single-bit masks for the game's named layers once, in the constructor, and tests layer
 * indices against them.
 */
using UnityEngine;

public class LayerManager : Singleton<LayerManager>
{

    #region Init System

    public readonly int WallMask;
    public readonly int PlayerMask;
    public readonly int MonsterMask;
    public readonly int SceneMask;
    public readonly int ItemMask;
    public readonly int IgnoreCollisionMask;
    public readonly int DefaultMask;
    public LayerManager()
    {
        // If a layer name does not exist, NameToLayer gives -1. C# masks the shift count to 5
        // bits, so 1 << -1 yields int.MinValue.
        DefaultMask = 1 << LayerMask.NameToLayer("Default");
        WallMask = 1 << LayerMask.NameToLayer("Wall");
        PlayerMask = 1 << LayerMask.NameToLayer("Player");
        MonsterMask = 1 << LayerMask.NameToLayer("Monster");
        SceneMask = 1 << LayerMask.NameToLayer("Scene");
        ItemMask = 1 << LayerMask.NameToLayer("Item");
    }

    /// <summary>
    /// 默认层
    /// </summary>
    public bool IsDefault(int mask)
    {
        // The argument is a layer index such as gameObject.layer, not a mask. For example,
        // IsDefault(0) compares 1 << 0 = 1 with DefaultMask.
        return (1 << mask) == DefaultMask;
    }

    /// <summary>
    /// 是否是玩家层
    /// </summary>
    public bool IsPlayer(int mask)
    {
        return (1 << mask) == PlayerMask;
    }

    /// <summary>
    /// 是否是墙层
    /// </summary>
    public bool IsWall(int mask)
    {
        return (1 << mask) == WallMask;
    }

    /// <summary>
    /// 是否是怪物层
    /// </summary>
    public bool IsMonster(int mask)
    {
        return (1 << mask) == MonsterMask;
    }

    public bool IsScene(int mask)
    {
        return (1 << mask) == SceneMask;
    }

    /// <summary>
    /// 是否是物品层
    /// </summary>
    public bool IsItem(int mask)
    {
        return (1 << mask) == ItemMask;
    }

    #endregion

    /// <summary>
    /// Passes straight through to LayerMask.NameToLayer, which returns -1 for an unknown name.
    /// </summary>
    public int NameToLayer(string layerName)
    {
        return LayerMask.NameToLayer(layerName);
    }
}
