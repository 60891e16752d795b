/// <summary>
/// Byte enums for outline shader and particle levels; NONE=254, FULL=255.
/// </summary>
public enum OutlineShader : byte
{
    None,
    TELRELIN,
    FY_Simple,
    OutlinedDiffuse3
}

public enum ParticleCreate : byte
{
    BASIC = 0,

    MEDIUM = 1,
    NONE = 254,
    FULL = 255,
}
