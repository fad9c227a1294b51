using UnityEngine;

/// <summary>
/// UV offsets of the cells of a sprite sheet.
/// </summary>
public class TextureMapper {
	// UV size of one cell.
	public float width;
	public float height;

	int columns;
	int rows;

	public TextureMapper(int columns, int rows) {
		this.columns = Mathf.Max(1, columns);
		this.rows = Mathf.Max(1, rows);
		width = 1f / this.columns;
		height = 1f / this.rows;
	}

	/// <summary>
	/// The bottom-left UV of a frame's cell; frames run left to right from the top row and wrap.
	/// </summary>
	public Vector2 GetOffset(int frame) {
		int cells = columns * rows;
		frame = (frame % cells + cells) % cells;
		return new Vector2((frame % columns) * width, 1 - (frame / columns + 1) * height);
	}
}
