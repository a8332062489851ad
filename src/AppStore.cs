/// <summary>
/// Lists three build targets, ANDROID, IOS and EDITOR, as plain values.
/// </summary>
public enum AppStore { ANDROID, IOS, EDITOR }
