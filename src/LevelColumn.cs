/*
 * Stores one column of tile visibilities, copied from the sequence given at construction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelColumn
{
    List<ETileVisibility> levelColumn = new List<ETileVisibility>();

    public LevelColumn(IEnumerable<ETileVisibility> visibilityTiles)
    {
        levelColumn = new List<ETileVisibility>(visibilityTiles);
    }

    /// <summary>
    /// Marks every tile Hidden without changing the column's length.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < levelColumn.Count; i++)
        {
            levelColumn[i] = ETileVisibility.Hidden;
        }
    }

    public int Count()
    {
        return levelColumn.Count;
    }

    /// <summary>
    /// Out-of-range reads log an error and return Hidden, so cells outside the column count as
    /// hidden; out-of-range writes are logged and dropped.
    /// </summary>
    public ETileVisibility this[int index]
    {
        get
        {
            if(index >= 0 && index < levelColumn.Count)
            {
                return levelColumn[index];
            }
            else
            {
                Debug.LogErrorFormat("index given in y axis is out of range");
                return ETileVisibility.Hidden;
            }
        }
        set
        {
            if (index >= 0 && index < levelColumn.Count)
            {
                levelColumn[index] = value;
            }
            else
            {
                Debug.LogErrorFormat("index given in y axis is out of range");
            }
        }
    }
}
