/// <summary>
/// Where a skill comes from, stored as a byte: None, Job or Equip.
/// </summary>
public enum SkillSource : byte
{
    None = 0,
    Job = 1,
    Equip = 2,
}
