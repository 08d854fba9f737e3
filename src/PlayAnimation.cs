/*
 * A Behavior Designer action that sets the UU component's IsAttack flag, plays the animator state
 * named by Animationname, and returns Running until IsAttack reads false, then Success; the task
 * itself never clears the flag.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class PlayAnimation : Action
{
    public SharedString Animationname;
    UU uu;
    public override void OnStart()
    {
        uu = GetComponent<UU>();
        uu.IsAttack = true;
        uu.Helicopter.animator.Play(Animationname.Value);
    }

    public override TaskStatus OnUpdate()
    {
        if (uu.IsAttack)
        {
            return TaskStatus.Running;
        }
        else
        {
            return TaskStatus.Success;
        }
    }
}
