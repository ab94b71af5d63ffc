/// <summary>
/// The attacks boss 039 picks from at random; each one has its emissive set and touch collider.
/// </summary>
public enum Boss_039_Attack_Type
{
    Attack_Left,
    Attack_Right,
}
