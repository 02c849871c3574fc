/// <summary>
/// Carries a single rank value, which is 0 until set.
/// </summary>
public class UnitInfoObject
{
	public int rank;
}
