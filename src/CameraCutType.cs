// Project class missing from the first commit: how a cutscene shot starts (a hard cut or a crossfade).
public enum CameraCutType {
	hardcut,
	crossfade
}
