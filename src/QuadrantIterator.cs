/*
 * Maps a point given in quadrant coordinates to a level cell by rotating it according to cardinal,
 * adding originPoint, and passing the result through fogWar's GetWorldVector and then
 * WorldToLevel.
 */
using UnityEngine;

public class QuadrantIterator
{
    //работает с активным q1 квадрантом поля
    //преобразует координаты заданные внутри квадранта в координаты поля.
    //итератор разворачивает I квадрант поля по часовой, с учётом задданной точки-среза

    private csFogWar fogWar;
    public ECardinal cardinal { get; set; }
    public Vector2Int originPoint { get; set; }

    public QuadrantIterator(csFogWar fogWar)
    {
        this.fogWar = fogWar;
    }

    public Vector2Int QuadrantToLevel(Vector2Int quadrantVector)
    {
        Vector2Int transfVec = new Vector2Int();
        // East keeps the vector, North turns it a quarter turn counterclockwise, West a half turn,
        // and South a quarter turn clockwise; with origin (5,5) and vector (2,1), North gives
        // (4,7).
        switch (cardinal)
        {
            case ECardinal.East:
            default:
                transfVec = new Vector2Int(originPoint.x + quadrantVector.x, originPoint.y + quadrantVector.y);
                break;
            case ECardinal.North:
                transfVec = new Vector2Int(originPoint.x - quadrantVector.y, originPoint.y + quadrantVector.x);
                break;
            case ECardinal.West:
                transfVec = new Vector2Int(originPoint.x - quadrantVector.x, originPoint.y - quadrantVector.y);
                break;
            case ECardinal.South:
                transfVec = new Vector2Int(originPoint.x + quadrantVector.y, originPoint.y - quadrantVector.x);
                break;
        }
        return fogWar.WorldToLevel(fogWar.GetWorldVector(transfVec));
    }
}
