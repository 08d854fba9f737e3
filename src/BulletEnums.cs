/// <summary>
/// A value's name is also the AllPrefab key of its bullet prefab, and with "撞击" of its impact effect.
/// </summary>
public enum BulletStyle
{
    普通子弹,
    火焰子弹,
    椰子子弹,
    炸弹子弹,
    UU果汁,
    弓箭子弹
}
public enum CheckBullet
{
    加力,
    无重力,
    有重力,
    反重力,
    分叉分裂,
    S弹,
    爆炸
}
public enum BulletFly
{
    直线运动,
    旋转运动,
    Sin函数,
    变大,
    跟踪
}
public enum AttackStyle
{
}
