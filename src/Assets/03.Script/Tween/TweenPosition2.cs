/// <summary>
/// Adds nothing to TweenPosition and behaves exactly like its base class.
/// </summary>
public class TweenPosition2 : TweenPosition
{
}
