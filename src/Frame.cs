/// One step of a layer's sprite sequence (frame mode).
public class Frame
{
    public Sprite sprite;

    public static implicit operator Frame(Sprite s)
    {
        return new Frame { sprite = s };
    }
}
