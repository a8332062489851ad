/// <summary>
/// Names three store options as plain enum values with no behaviour.
/// </summary>
public enum Store {Google, Amazon, IOS}
