/// <summary>
/// How table styles wrap past the last column or row.
/// </summary>
public enum StyleWrap {
	clamp,
	repeat
}
