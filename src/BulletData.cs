/*
 * Holds the serializable data that sets up a bullet: damage, flight time, repeat limits, facing,
 * layer, and three lists of effects for the start, flight and end of a shot. Each effect entry
 * pairs an enum value with a direction vector that the bullet's handlers scale or read. CopyData
 * returns a copy whose three lists are new objects, so changing one copy's lists leaves the
 * other's alone.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct 子弹数据
{
    public float Damage;
    /// <summary>
    /// The inspector shows this as a slider from 0.1 to 4; the bullet adds it to its prefab's own
    /// FlyTime and clamps the sum.
    /// </summary>
    [Range(0.1f, 4)]
    public float FlyTime;
    [Range(0,10)]
    public int MaxRepeat;
    /// <summary>
    /// Counts generations: each bullet's Init adds one to its own copy, and spawning stops at a cap
    /// (5 for repeats and splits, 2 for S弹 volleys).
    /// </summary>
    public int Repeated;
    public int FaceDirection;
    public int IgnoreLayer;
    public float AttackCD;
    public Vector3 Offset;
    public AttackStyle 攻击类型;
    public BulletStyle 子弹类型;
    public List<CheckBullet_Struct> 开始时;
    public List<BulletFly_Struct> 飞行时;
    public List<CheckBullet_Struct> 结束时;
    public static 子弹数据 CopyData(子弹数据 B)
    {
        子弹数据 copy = new 子弹数据();
        copy.Damage = B.Damage;
        copy.FlyTime = B.FlyTime;
        copy.MaxRepeat = B.MaxRepeat;
        copy.Repeated = B.Repeated;
        copy.FaceDirection = B.FaceDirection;
        copy.IgnoreLayer = B.IgnoreLayer;
        copy.AttackCD = B.AttackCD;
        copy.Offset = B.Offset;
        copy.攻击类型 = B.攻击类型;
        copy.子弹类型 = B.子弹类型;
        // New lists are needed because assigning a struct copies only the list reference; without
        // them both copies would share one list.
        copy.开始时 = new List<CheckBullet_Struct>();
        if (B.开始时.Count > 0)
        {
            foreach (CheckBullet_Struct i in B.开始时)
            {
                copy.开始时.Add(CheckBullet_Struct.Clone(i));
            }
        }
        copy.飞行时 = new List<BulletFly_Struct>();
        if (B.飞行时.Count > 0)
        {
            foreach (BulletFly_Struct j in B.飞行时)
            {
                copy.飞行时.Add(BulletFly_Struct.Clone(j));
            }
        }
        copy.结束时 = new List<CheckBullet_Struct>();
        if (B.结束时.Count > 0)
        {
            foreach (CheckBullet_Struct k in B.结束时)
            {
                copy.结束时.Add(CheckBullet_Struct.Clone(k));
            }
        }
        return copy;
    }
}
[System.Serializable]
public struct CheckBullet_Struct
{
    public CheckBullet checkbullet;
    public Vector2 direction;
    public static CheckBullet_Struct Clone(CheckBullet_Struct A)
    {
        CheckBullet_Struct copy = new CheckBullet_Struct();
        copy.checkbullet = A.checkbullet;
        copy.direction = A.direction;
        return copy;
    }
}
[System.Serializable]
public struct BulletFly_Struct
{
    public BulletFly bulletfly;
    public Vector2 direction;
    public static BulletFly_Struct Clone(BulletFly_Struct A)
    {
        BulletFly_Struct copy = new BulletFly_Struct();
        copy.bulletfly = A.bulletfly;
        copy.direction = A.direction;
        return copy;
    }
}
