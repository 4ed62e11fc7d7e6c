/// <summary>
/// Fixed sizes for the crawler's collision tests: a small inset, a bottom offset and the spacing of
/// the wall rays.
/// </summary>
public class CreatureSlugColliderData
{
    public static float StepSize {
        get {
            return 0.001f;
        }
    }
    public static float BottomOffset {
        get {
            return 0.01f;
        }
    }
    public static float SpriteSizeVertMin {
        get {
            return 0.1f;
        }
    }
}
