/*
 * Serializable set of minimum and maximum x and y float limits.
 */
using UnityEngine;

[System.Serializable]
public class BorderCamera
{
  public float maxX;
  public float maxY;
  public float minX;
  public float minY;
}
