/// <summary>
/// The framework's bitmap-font registry; the game only creates it once at start (GE_Assets.init).
/// </summary>
public class MGBitmapFontLoader
{
}
