/// <summary>
/// Where something appears or applies: the base dimension, a parallel one, or both.
/// </summary>
public enum Dimension_Type
{
    Base,
    Parallel,
    Both,
}
