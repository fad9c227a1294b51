using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TableSettings {
	public StyleWrap columnStyleWrapping;

	[HideInInspector]
	public StyleArray[] styleBlend;

	public int columns = 1;
	public int rows = 1;

	public List<float> columnWidths = new List<float>(new float[] {0, 1 });
	public List<float> rowHeights = new List<float>(new float[] {0, 1 });

	public Vector2 shrinkRowPixels = Vector2.zero;
	public Vector2 shrinkCellPixels = Vector2.zero;

	public List<TableStyle> columnStyles = new List<TableStyle>();
	public List<TableStyle> rowStyles = new List<TableStyle>();

	public StyleWrap rowStyleWrapping = StyleWrap.repeat;
	
	/// <summary>
	/// Returns count evenly spaced fractions from 0 to 1, e.g. count 3 gives 0, 0.5, 1. A count of
	/// 1 divides by zero and yields just 0.
	/// </summary>
	private List<float> GetEqualDistribution(int count) {
		List<float> list = new List<float>(Mathf.Max(2, count));
		float num = 0f;
		for (int i = 0; i < count; i++) {
			list.Add(num);
			num += 1f / (float)(count - 1);
		}
		return list;
	}
	
	/// <summary>
	/// The width and height lists hold boundaries, so they carry one more entry than the column or
	/// row count. A list of the wrong length is replaced by an even spread, which discards any
	/// custom sizes.
	/// </summary>
	public void UpdateArrays() {
		int num = Mathf.Max(0, this.columns + 1);
		int num2 = Mathf.Max(0, this.rows + 1);
		if (this.columnWidths.Count != num) {
			this.columnWidths = this.GetEqualDistribution(num);
		}
		if (this.rowHeights.Count != num2) {
			this.rowHeights = this.GetEqualDistribution(num2);
		}
		// The blend grid is only rebuilt when there is at least one column and one row.
		if (num > 1 && num2 > 1) {
		    this.MakeBlend(num - 1, num2 - 1);
		}
	}
	/// <summary>
	/// Clamp keeps pos inside 0..max-1, while any other mode repeats, e.g. pos 5 with max 3 gives
	/// 2. Negative positions become 0 before the modulo. max must be above zero.
	/// </summary>
	private int Wrap(int pos, int max, StyleWrap wrap) {
		if (wrap == StyleWrap.clamp) {
			return Mathf.Clamp(pos, 0, max - 1);
		}
		return (Mathf.Max(0, pos) % max);
	}
	/// <summary>
	/// The column style takes precedence for font, size and background, and the row style is used
	/// only where the column leaves it unset. Alignment always comes from the column style.
	/// </summary>
	private void BlendStyles(int col, int row) {

		int index = 0;
		int index2 = 0;
		if (this.columnStyles.Count > 0) {
			index = this.Wrap(col, this.columnStyles.Count, this.columnStyleWrapping);
		}
		if (this.rowStyles.Count > 0) {
			index2 = this.Wrap(row, this.rowStyles.Count, this.rowStyleWrapping);
		}
		TableStyle tableStyle = TableStyle.defaultStyle;
		TableStyle tableStyle2 = TableStyle.defaultStyle;
		if (index < this.columnStyles.Count) {
			tableStyle = this.columnStyles[index];
		}
		if (index2 < this.rowStyles.Count) {
			tableStyle2 = this.rowStyles[index2];
		}
		this.styleBlend[col][row].wordWrap = true;
		if (tableStyle.font != null) {
			this.styleBlend[col][row].font = tableStyle.font;
		}
		else if (tableStyle2.font != null) {
			this.styleBlend[col][row].font = tableStyle2.font;
		}
		if (tableStyle.fontSize != 0) {
			this.styleBlend[col][row].fontSize = tableStyle.fontSize;
		}
		else if (tableStyle2.fontSize != 0) {
			this.styleBlend[col][row].fontSize = tableStyle2.fontSize;
		}
		if (tableStyle.background != null) {
			this.styleBlend[col][row].normal.background = tableStyle.background;
		}
		else if (tableStyle2.background != null) {
			this.styleBlend[col][row].normal.background = tableStyle2.background;
		}

		this.styleBlend[col][row].alignment = tableStyle.textAlignment;
		// Each colour is weighted by its own alpha before the two are added, and the result keeps
		// the larger alpha.
		Color color = tableStyle.textColor * tableStyle.textColor.a + tableStyle2.textColor * tableStyle2.textColor.a;
		color.a = Mathf.Max(tableStyle.textColor.a, tableStyle2.textColor.a);
		this.styleBlend[col][row].normal.textColor = color;
		this.styleBlend[col][row].contentOffset = (tableStyle.contentOffset + tableStyle2.contentOffset) / 2f;
	}
	private void MakeBlend(int col, int row) {
		// The grid is reallocated only when its column or row count changes, so existing GUIStyle
		// objects are reused and simply blended again.
		bool flag = this.styleBlend == null || col != this.styleBlend.Length;
		if (!flag && this.styleBlend.Length > 0) {
			flag = (row != this.styleBlend[0].Length);
		}
		if (flag) {
			// The array length is at least 1 even when col is 0, so the size check above fails on
			// every call in that case.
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
        // The index is clamped to the last cell, because the cell reads boundary column + 1.
        column = Mathf.Clamp(column, 0,columnWidths.Count - 2);
        row = Mathf.Clamp(row, 0,rowHeights.Count - 2);
        Vector2 minPos = Aspect.TransformFromRect(new Vector2(columnWidths[column],rowHeights[row]), container);
        Vector2 maxPos = Aspect.TransformFromRect(new Vector2(columnWidths[column + 1],rowHeights[row + 1]), container);
        // Half of the shrink is taken off each side, so the cell stays centred inside its
        // boundaries.
        return new Rect(minPos.x + shrinkCellPixels.x / 2,minPos.y + shrinkCellPixels.y / 2, maxPos.x - minPos.x - shrinkCellPixels.x, maxPos.y - minPos.y - shrinkCellPixels.y);
    }
	public Rect GetRectColumn(Rect container,int column) {
		column = Mathf.Clamp(column, 0,columnWidths.Count - 2);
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
        // The grid is not bounds-checked here, so UpdateArrays has to have built it first.
        return styleBlend[column][row];
    }
}
