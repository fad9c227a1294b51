/*
 * Describes a table laid out inside a rectangle: how many columns and rows, fractional boundary
 * lists for their edges, and per-column and per-row styles merged into one GUIStyle per cell.
 * UpdateArrays keeps each boundary list at count + 1 entries and rebuilds the blended styles. The
 * GetRect methods map boundaries into a container through Aspect.TransformFromRect and inset the
 * result by the shrink pixels. GetSyle reads the blend, so UpdateArrays has to run after counts or
 * styles change.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TableSettings {
	public StyleWrap columnStyleWrapping;

	[HideInInspector]
	public StyleArray[] styleBlend;

	public int columns = 1;
	public int rows = 1;

	/// <summary>
	/// Edges as fractions of the container, one more entry than there are columns; the default {0,
	/// 1} fits a single column.
	/// </summary>
	public List<float> columnWidths = new List<float>(new float[] {0, 1 });
	public List<float> rowHeights = new List<float>(new float[] {0, 1 });

	/// <summary>
	/// Total pixels taken off a rect's width and height, half from each side.
	/// </summary>
	public Vector2 shrinkRowPixels = Vector2.zero;
	public Vector2 shrinkCellPixels = Vector2.zero;

	public List<TableStyle> columnStyles = new List<TableStyle>();
	public List<TableStyle> rowStyles = new List<TableStyle>();

	public StyleWrap rowStyleWrapping = StyleWrap.repeat;
	
	/// <summary>
	/// Evenly spaced values from 0 to 1: count 3 gives 0, 0.5, 1 and count 5 gives 0, 0.25, 0.5,
	/// 0.75, 1. Count 0 gives an empty list.
	/// </summary>
	private List<float> GetEqualDistribution(int count) {
		List<float> list = new List<float>(Mathf.Max(2, count));
		float fraction = 0f;
		for (int i = 0; i < count; i++) {
			list.Add(fraction);
			fraction += 1f / (count - 1);
		}
		return list;
	}
	
	public void UpdateArrays() {
		// Example: 3 columns need 4 boundaries; Max keeps the bound at 0 or above when the count
		// is negative.
		int columnBounds = Mathf.Max(0, this.columns + 1);
		int rowBounds = Mathf.Max(0, this.rows + 1);
		// A list with the right count keeps its custom positions; only a size mismatch resets it
		// to even spacing.
		if (this.columnWidths.Count != columnBounds) {
			this.columnWidths = this.GetEqualDistribution(columnBounds);
		}
		if (this.rowHeights.Count != rowBounds) {
			this.rowHeights = this.GetEqualDistribution(rowBounds);
		}
		// Cells are blended only when there is at least one column and one row.
		if (columnBounds > 1 && rowBounds > 1) {
		    this.MakeBlend(columnBounds - 1, rowBounds - 1);
		}
	}
	/// <summary>
	/// Clamp repeats the last style past the end, while the other modes repeat modulo the style
	/// count and treat negatives as 0. Example: position 4 with 3 styles gives 2 when clamped and 1
	/// otherwise.
	/// </summary>
	private int Wrap(int pos, int max, StyleWrap wrap) {
		if (wrap == StyleWrap.clamp) {
			return Mathf.Clamp(pos, 0, max - 1);
		}
		return (Mathf.Max(0, pos) % max);
	}
	private void BlendStyles(int col, int row) {

		int columnIndex = 0;
		int rowIndex = 0;
		// With no styles the index stays 0, which fails the bounds checks below, so
		// TableStyle.defaultStyle is used.
		if (this.columnStyles.Count > 0) {
			columnIndex = this.Wrap(col, this.columnStyles.Count, this.columnStyleWrapping);
		}
		if (this.rowStyles.Count > 0) {
			rowIndex = this.Wrap(row, this.rowStyles.Count, this.rowStyleWrapping);
		}
		TableStyle columnStyle = TableStyle.defaultStyle;
		TableStyle rowStyle = TableStyle.defaultStyle;
		if (columnIndex < this.columnStyles.Count) {
			columnStyle = this.columnStyles[columnIndex];
		}
		if (rowIndex < this.rowStyles.Count) {
			rowStyle = this.rowStyles[rowIndex];
		}
		this.styleBlend[col][row].wordWrap = true;
		// The column style wins for font, size and background; the row style is used only when the
		// column's value is unset (null, or a size of 0).
		if (columnStyle.font != null) {
			this.styleBlend[col][row].font = columnStyle.font;
		}
		else if (rowStyle.font != null) {
			this.styleBlend[col][row].font = rowStyle.font;
		}
		if (columnStyle.fontSize != 0) {
			this.styleBlend[col][row].fontSize = columnStyle.fontSize;
		}
		else if (rowStyle.fontSize != 0) {
			this.styleBlend[col][row].fontSize = rowStyle.fontSize;
		}
		if (columnStyle.background != null) {
			this.styleBlend[col][row].normal.background = columnStyle.background;
		}
		else if (rowStyle.background != null) {
			this.styleBlend[col][row].normal.background = rowStyle.background;
		}

		// Alignment comes from the column style alone.
		this.styleBlend[col][row].alignment = columnStyle.textAlignment;
		// RGB is the sum of both colours, each weighted by its own alpha, and alpha is the larger
		// of the two. Column (1,0,0,0.5) and row (0,0,1,1) give (0.5,0,1,1).
		Color color = columnStyle.textColor * columnStyle.textColor.a + rowStyle.textColor * rowStyle.textColor.a;
		color.a = Mathf.Max(columnStyle.textColor.a, rowStyle.textColor.a);
		this.styleBlend[col][row].normal.textColor = color;
		// The offset is the average of the two.
		this.styleBlend[col][row].contentOffset = (columnStyle.contentOffset + rowStyle.contentOffset) / 2f;
	}
	private void MakeBlend(int col, int row) {
		// Reallocates when the array is null, the column count differs, or the first column's row
		// count differs; otherwise the existing GUIStyles are reused and only blended again.
		bool reallocate = this.styleBlend == null || col != this.styleBlend.Length;
		if (!reallocate && this.styleBlend.Length > 0) {
			reallocate = (row != this.styleBlend[0].Length);
		}
		if (reallocate) {
			this.styleBlend = new StyleArray[Mathf.Max(1, col)];
			for (int i = 0; i < col; i++) {
				this.styleBlend[i] = new StyleArray(Mathf.Max(1, row));
				for (int j = 0; j < row; j++) {
					this.styleBlend[i][j] = new GUIStyle();
				}
			}
		}
		for (int k = 0; k < col; k++) {
			for (int l = 0; l < row; l++) {
				this.BlendStyles(k, l);
			}
		}
	}
    public Rect GetRect(Rect container,int column,int row) {
        // Indices are clamped, so a column or row out of range gives the nearest edge cell.
        // Example: with columnWidths {0, 0.5, 1} and shrinkCellPixels (4, 0), column 1 spans the
        // mapped 0.5 to 1, moved 2 pixels right and made 4 pixels narrower.
        column = Mathf.Clamp(column, 0,columnWidths.Count - 2);
        row = Mathf.Clamp(row, 0,rowHeights.Count - 2);
        Vector2 minPos = Aspect.TransformFromRect(new Vector2(columnWidths[column],rowHeights[row]), container);
        Vector2 maxPos = Aspect.TransformFromRect(new Vector2(columnWidths[column + 1],rowHeights[row + 1]), container);
        return new Rect(minPos.x + shrinkCellPixels.x / 2,minPos.y + shrinkCellPixels.y / 2, maxPos.x - minPos.x - shrinkCellPixels.x, maxPos.y - minPos.y - shrinkCellPixels.y);
    }
	public Rect GetRectColumn(Rect container,int column) {
		column = Mathf.Clamp(column, 0,columnWidths.Count - 2);
		// A column spans the full height from 0 to 1 and is inset by shrinkRowPixels, not
		// shrinkCellPixels.
		Vector2 minPos = Aspect.TransformFromRect(new Vector2(columnWidths[column],0), container);
		Vector2 maxPos = Aspect.TransformFromRect(new Vector2(columnWidths[column + 1],1), container);
		return new Rect(minPos.x + shrinkRowPixels.x / 2,minPos.y + shrinkRowPixels.y / 2, maxPos.x - minPos.x - shrinkRowPixels.x, maxPos.y - minPos.y - shrinkRowPixels.y);
	}

	public Rect GetRectRow(Rect container,int row) {
		row = Mathf.Clamp(row, 0,rowHeights.Count - 2);
		Vector2 minPos = Aspect.TransformFromRect(new Vector2(0,rowHeights[row]), container);
		Vector2 maxPos = Aspect.TransformFromRect(new Vector2(1,rowHeights[row + 1]), container);
		return new Rect(minPos.x + shrinkRowPixels.x / 2,minPos.y + shrinkRowPixels.y / 2, maxPos.x - minPos.x - shrinkRowPixels.x, maxPos.y - minPos.y - shrinkRowPixels.y);
	}
    public GUIStyle GetSyle(int column, int row) {
        // No clamping here; the indices must lie within the grid that MakeBlend built.
        return styleBlend[column][row];
    }
}
