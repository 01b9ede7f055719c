/// <summary>
/// Callback of a dialog box button.
/// </summary>
public delegate void DialogBoxButtonDelegate();
