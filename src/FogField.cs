/*
 * Holds the fog grid as a list of columns, indexed first by x and then by y, and converts it into
 * a flat colour array. GetColors needs at least one column, and every column must be as tall as
 * the first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class FogField
{
    // Поле с которого управляется туман
    List<LevelColumn> levelRow = new List<LevelColumn>();

    /// <summary>
    /// Allocated on the first GetColors call and reused, so its size is fixed from then on.
    /// </summary>
    Color[] colors;

    //Добавляет столбец на игровое поле
    public void AddColumn(LevelColumn levelColumn)
    {
        levelRow.Add(levelColumn);
    }

    public void Reset()
    {
        foreach(LevelColumn column in levelRow)
        {
            column.Reset();
        }
    }

    /// <summary>
    /// An out-of-range x logs an error; the getter then returns null and the setter does nothing.
    /// </summary>
    public LevelColumn this[int index]
    {
        get
        {
            if(index >= 0 && index < levelRow.Count)
            {
                return levelRow[index];
            }
            else
            {
                Debug.LogErrorFormat("index given in x axis is out of range");
                return null;
            }
        }
        set
        {
            if(index >= 0 && index < levelRow.Count)
            {
                levelRow[index] = value;
            }
            else
            {
                Debug.LogErrorFormat("index given in x axis is out of range");
            }
        }
    }

    public Color[] GetColors(float fogPlaneAlpha)
    {
        if (colors == null)
        {
            colors = new Color[levelRow.Count * levelRow[0].Count()];
        }

        for (int i = 0; i < levelRow[0].Count(); i++)
        {
            for (int j = 0; j < levelRow.Count; j++)
            {
                // Each visibility is cast to int: 0 gives opaque white scaled by fogPlaneAlpha, 1
                // gives transparent black. Output row i holds tile row height-1-i, with x written
                // right to left: with 3 columns and 2 rows, colors[2] comes from column 0, row 1.
                int alpha = (int)levelRow[j][levelRow[0].Count() - 1 - i];
                colors[levelRow.Count() * (i + 1) - (j + 1)] = new Color(1 - alpha, 1 - alpha, 1 - alpha, (1 - alpha) * fogPlaneAlpha);
            }
        }

        return colors;
    }
}
