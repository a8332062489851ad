/// <summary>
/// Lists three input modes, TOUCH, FOLLOW and KEYS, as plain values.
/// </summary>
public enum ControlMethod { TOUCH, FOLLOW, KEYS }
