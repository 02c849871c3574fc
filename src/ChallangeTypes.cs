/// <summary>
/// NONE is the only value, and it is also what an unset ChallangeTypes field holds.
/// </summary>
public enum ChallangeTypes
{
	NONE
}
