// Stand-in for NGUI's UI2DSprite: a widget showing a Unity sprite (colour and alpha come from UIWidget).
public class UI2DSprite : UIWidget
{
}
