// The shown/hidden state of an animated widget, as NotificationWidget.State stores it (-1 before its first show or hide).
public enum InflateState
{
    Out = 0,
    In = 1,
}
