/*
 * Maps an application language ID to a project language ID through a serialized list of pairs, and
 * returns 1 when no pair matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "LocaleTranslator")]
public class LocaleDictanory : ScriptableObject
{
    [SerializeField] private List<LocalTransletorStruct> localTransletorStruct;

    public int GetLanguageProject(int ID)
    {
        // When several pairs share an ID, the first one in list order wins.
        var selectProject = localTransletorStruct.Where(app => app.ID_APPLACATION == ID).ToList();

        if (selectProject.Count > 0)
            return selectProject[0].ID_Projet;

        return 1;
    }
}
    [Serializable]
    public class LocalTransletorStruct
    {
        public int ID_Projet;
        public int ID_APPLACATION;
    }
