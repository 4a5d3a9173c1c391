using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class BuildingPatternCode : BuildingPattern
{
    [SerializeField]
    List<BuildingType> AditionalType;
    //Внутри связанного массива системных типов хранится список типов, которые взаимодействуют с ключами
    [OdinSerialize]
    Dictionary<BuildingType, List<BuildingType>> baseTypesToRelatedTypes = new Dictionary<BuildingType, List<BuildingType>>();
}
