/// <summary>
/// Six level kinds, numbered 0 to 5 in the order declared.
/// </summary>
public enum LEVEL_TYPE {forest, city, gymkhana, ice, desert, tutorial};
