/// <summary>
/// Which GUISkin style an Element2D uses (identifier: the style named like the element).
/// </summary>
public enum StyleType {
	none,
	box,
	button,
	label,
	textField,
	textArea,
	toggle,
	identifier
}
