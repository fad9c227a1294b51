// Project class missing from the first commit: which GUISkin style an Element2D uses (identifier: the style named like the element).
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
