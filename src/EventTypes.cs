/// <summary>
/// No values are named, so without a cast only the default 0 exists.
/// </summary>
public enum EventTypes
{
}
