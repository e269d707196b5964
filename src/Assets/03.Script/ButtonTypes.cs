/// <summary>
/// Enum whose zero value, NotDefined, is also what an unassigned field of this type holds.
/// </summary>
public enum ButtonTypes
{
    NotDefined = 0,
    Previous = 1,
    Next = 2,
}
