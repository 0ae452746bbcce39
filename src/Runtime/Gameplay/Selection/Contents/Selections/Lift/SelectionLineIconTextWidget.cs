// A text line of the selection panel drawn with an icon (the icon is part of the line's prefab): a lift's modules.
public class SelectionLineIconTextWidget : SelectionLineTextWidget
{
}
