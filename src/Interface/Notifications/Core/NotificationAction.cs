/// <summary>
/// Defines what runs when a notification is clicked: NotificationActionDummy does nothing, and
/// NotificationActionZoom passes its stored camera target to the interface service's ToTargetLock.
/// </summary>
public interface INotificationAction
{
    #region Methods
    void OnAction();
    #endregion
}
public class NotificationActionDummy : INotificationAction
{
    public void OnAction()
    {
    }
}

public class NotificationActionZoom : INotificationAction
{
    #region Variables
    private ICameraTarget m_target;
    #endregion

    #region Constructor
    public NotificationActionZoom(ICameraTarget a_target)
    {
        m_target = a_target;
    }
    #endregion

    #region INotificationAction
    public void OnAction()
    {
        Interface.InterfaceService.ToTargetLock(m_target);
    }
    #endregion
}
