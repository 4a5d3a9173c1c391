/*
 * Holds player options (move, rotate and zoom values, language, sound and music volumes, and
 * graphics flags) and saves them as indented JSON in Config.dat through ProfileManager. Load
 * returns a new instance with the field defaults when no content comes back.
 */
using Newtonsoft.Json;
using Sirenix.Serialization;
using UnityEngine;

[System.Serializable] 
public class LastGameSetting
{
    [HeaderAttribute("GameSetting")]
    [OdinSerialize] public float Move= 0.8f;
    [OdinSerialize] public float Rotate = 0.8f;
    [OdinSerialize] public float Zoom = 0.8f;
    [OdinSerialize] public int Language = -1;

    [HeaderAttribute("Sound Setting")]
    [OdinSerialize] public float Sound = 0.2f;
    [OdinSerialize] public float Music = 0.2f;

    [HeaderAttribute("Graphics Setting")]
    [OdinSerialize] public bool Vsync = true;
    [OdinSerialize] public bool Inverse = true;
    [OdinSerialize] public int Anti_Alysing;
    
    private const string fileName = "Config.dat";

    public void Save()
    {
        ProfileManager.SaveToFile(fileName, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static LastGameSetting Load()
    {
        string json = ProfileManager.LoadFromFile(fileName);
        if (json == null)
            return new LastGameSetting();       

        // Fields missing from the JSON keep their initializer defaults, because Json.NET
        // constructs the object before filling it.
        return JsonConvert.DeserializeObject<LastGameSetting>(json); 
    }
}
