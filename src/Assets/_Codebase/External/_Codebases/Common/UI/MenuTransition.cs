using System;

/// <summary>
/// How a displayable menu opens and closes: by switching its object on and off, or by playing its In and Out
/// animations (state names of its Animator)
/// </summary>
[Serializable]
public struct MenuTransition
{
    public enum MenuTransitionType
    {
        Enable_Disable = 0,
        Animation = 1,
    }

    public MenuTransitionType TransitionType;
    public string AnimationIn;
    public string AnimationOut;
}
