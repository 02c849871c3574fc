/// <summary>
/// This class has no members, so an instance carries no battle data.
/// </summary>
public class BattleInitObj
{
}
