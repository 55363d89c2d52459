/*
 * Hooks that MyButton calls; returning true from Handle skips that button's own click sound and
 * action.
 */
using UnityEngine;

public class ButtonHandler : BaseClass
{
    public virtual bool Handle(MyButton.ActionInfo action)
    {
        return false;
    }

    public virtual void HandleOver(MyButton.ActionInfo action)
    {
    }

    public virtual void HandleOut(MyButton.ActionInfo action)
    {
    }

}
