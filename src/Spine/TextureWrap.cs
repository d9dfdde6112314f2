/*
 * Lists texture wrap modes numbered 0 to 2, with MirroredRepeat as the default.
 */
namespace Spine {
    public enum TextureWrap {
        MirroredRepeat, ClampToEdge, Repeat
    }
}
