// Screen orientation tracking: the orientation type its listeners receive.
public class ScreenRotator {
	public enum Orientation { }
}
