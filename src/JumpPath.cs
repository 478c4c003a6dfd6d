/// <summary>
/// Node of a boss's platform graph: the indices of the platforms it can jump to on the same
/// level, above and below.
/// </summary>
public class JumpPath {
	public int[] same;
	public int[] up;
	public int[] down;
}
