/// <summary>
/// Fixed sizes for the walker's collision tests: step inset, bottom ray offset and spacing of the
/// wall rays.
/// </summary>
public class CreatureManColliderData
{
    public static float StepSize {
        get {
            return 0.008f;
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
