/// <summary>
/// Empty base type that ObjectBase derives from.
/// </summary>
public class Target
{
}
