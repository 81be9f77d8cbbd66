/*
 * Shows one cell of a Row by Column texture grid on a RawImage by setting its uvRect. Cells are
 * numbered from 1, left to right and top to bottom.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;

/// <summary>
/// UV图片
/// </summary>
[RequireComponent(typeof(RawImage))]
public class UVImage : MonoBehaviour
{
    /// <summary>
    /// 行
    /// </summary>
    public int Row;
    /// <summary>
    /// 列
    /// </summary>
    public int Column;

    /// <summary>
    /// 共有多少图片
    /// </summary>
    public int ChildCount;

    float _uvWidth;
    float _uvHeight;

    private RawImage _rawImage;

    void Awake()
    {
        Init();
    }

    public void SetConfig(int row, int column, int childCount = 0)
    {
        Row = row;
        Column = column;
        ChildCount = childCount;
        Init();
    }


    protected virtual void Init()
    {
        // With Row or Column at 0, setup is skipped; a ChildCount of 0 means every cell of the
        // grid is used.
        if (Row == 0 || Column == 0)
            return;
        ChildCount = ChildCount == 0 ? (Row * Column) : ChildCount;
        _rawImage = GetComponent<RawImage>();
        _uvWidth = 1f / Column;
        _uvHeight = 1f / Row;
        SetCur(1, 1);
    }


    public void SetCur(int row, int column)
    {
        // A row or column beyond the grid logs a warning and falls back to the top-left cell.
        if (row > Row || column > Column)
        {
            MLogger.LogWarning("UVImage, 设置错误, row: " + row + ", column: " + column);
            row = column = 1;
        }
        // UV y counts up from the bottom, so row 1 is the top band; with Row 2 and Column 4, cell
        // (2, 3) gives x 0.5 and y 0.
        var y = 1f - _uvHeight * row;
        _rawImage.uvRect = new Rect((column - 1) * _uvWidth, y, _uvWidth, _uvHeight);
    }

    public void SetCur(int index)
    {
        // Indexes wrap modulo ChildCount, and multiples map to the last frame; with ChildCount 8
        // and Column 4, index 10 becomes 2 (row 1, column 2) and index 8 gives row 2, column 4.
        if (index == 0)
        {
            index = 1;
        }
        else
        {
            index = index % ChildCount;
            if (index == 0)
            {
                index = ChildCount;
            }
        }
        var row = (index - 1) / Column + 1;
        var column = (index - 1) % (Column) + 1;
        SetCur(row, column);
    }
}
