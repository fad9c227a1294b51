// Project class missing from the first commit: how table styles wrap past the last column or row.
public enum StyleWrap {
	clamp,
	repeat
}
