/*
 * Manages profile save files in a per-user Saves folder, keyed by the name stored in PlayerPrefs
 * under "CurrentPlayer". Save gets a text producer from GameSerializer on the calling thread. A
 * background task then runs that producer, writes the text to a temp file and swaps it in with
 * File.Replace, which keeps the old file as .priv. Worker tasks report back only through a
 * concurrent queue. A coroutine started by Instantiate drains that queue and starts any save that
 * was deferred while a previous write was running.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProfileManager
{
    private static string fullPath;
    /// <summary>
    /// Game values carried over when a fresh profile is created. They are loaded by Instantiate, so
    /// Instantiate must run before Create.
    /// </summary>
    private static GameValue[] copiedGameValue;

    /// <summary>
    /// Latest write task per save name. It is touched only in Save, never by the worker tasks.
    /// </summary>
    private static Dictionary<string, System.Threading.Tasks.Task> saveTasks = new Dictionary<string, System.Threading.Tasks.Task>();
    /// <summary>
    /// The only channel from worker tasks back to the coroutine: one entry per failed attempt and
    /// one per success.
    /// </summary>
    private static ConcurrentQueue<ExceptionContainer> gloabalExceptions = new ConcurrentQueue<ExceptionContainer>();

    /// <summary>
    /// Newest pending producer per save name. A later deferred Save overwrites an earlier one, so
    /// only the latest state is written.
    /// </summary>
    private static Dictionary<string, Func<string>> needToSaveData = new Dictionary<string, Func<string>>();

    public static void Instantiate(MonoBehaviour monoBehaviour)
    {
        copiedGameValue = Resources.LoadAll<GameValue>("GameValue/SettingsValue/Copied");

        monoBehaviour.StartCoroutine(SaveLoging());
    }

    internal static System.Threading.Tasks.Task FirstLoad()
    {
        // ReSharper disable once UnusedVariable 
        // need for static initialization for serializator
        var loadhack = GameSerializer.GetLoadedTypes;
        // Deserialization with null runs on a thread-pool thread, after the type list has been
        // read here on the calling thread.
        return System.Threading.Tasks.Task.Run(() => GameSerializer.Deserialize(null));
    }

    static ProfileManager()
    {
        // When ApplicationData ends in AppData\Roaming, this gives
        // AppData\LocalLow\company\product\Saves. CreateDirectory does nothing if the folder
        // already exists.
        fullPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("Roaming", "LocalLow");
        fullPath = Path.Combine(fullPath, Application.companyName);
        fullPath = Path.Combine(fullPath, Application.productName);
        fullPath = Path.Combine(fullPath, "Saves");
        Directory.CreateDirectory(fullPath);
    }

    internal static void Remove(string name)
    {
        string fullPathSave = Path.Combine(fullPath, name + ".save");
        string fullPathPriv = Path.Combine(fullPath, name + ".priv");

        if (File.Exists(fullPathSave)) File.Delete(fullPathSave);
        if (File.Exists(fullPathPriv)) File.Delete(fullPathPriv);
    }

    public static void Create()
    {
        // Snapshots the copied values before deserializing an empty string, then writes them back,
        // so they survive into the new profile that is then saved.
        var values = copiedGameValue.Select(v => v.Get()).ToArray();
        GameSerializer.Deserialize("");
        for (int i = 0; i < values.Length; i++)
        {
            copiedGameValue[i].Set(values[i]);
        }

        Save();
    }

    public static void Load(string name = null)
    {  
        // With no name, the stored current player is used, or an empty name if none is stored. A
        // given name becomes the current player. Example: on first run, Load() finds no ".save",
        // so Create saves under the default "Player".
        if (name == null)
        {
            name = PlayerPrefs.GetString("CurrentPlayer", "");
        }
        else
        {
            PlayerPrefs.SetString("CurrentPlayer", name);
        }

        Debug.Log("Load '" + name + "'");

        string fullPathSave = Path.Combine(fullPath, name + ".save");
        
        if (File.Exists(fullPathSave))
        {
            using (var reader = new StreamReader(fullPathSave))
            {
                GameSerializer.Deserialize(reader.ReadToEnd());
            }
        }
        else Create();
    }

    /// <summary>
    /// Synchronous variant: it serializes and writes on the calling thread, with no retry and no
    /// queue entry.
    /// </summary>
    public static void SaveNow()
    {
        string name = PlayerPrefs.GetString("CurrentPlayer", "Player");
        Debug.Log("SaveNow " + name);

        string fullPathSave = Path.Combine(fullPath, name + ".save");
        string fullPathPriv = Path.Combine(fullPath, name + ".priv");
        // Path.GetTempFileName returns a rooted path to a new empty file in the system temp
        // folder, so Path.Combine returns that path unchanged.
        string fullPathTemp = Path.Combine(fullPath, Path.GetTempFileName());

        var text = GameSerializer.Serialize();

        var writer = new StreamWriter(fullPathTemp);
        writer.Write(text);
        writer.Flush();
        writer.Close(); 

        if (File.Exists(fullPathSave))
        {
            // File.Replace moves the temp file into place and moves the previous save to .priv as
            // a backup.
            File.Replace(fullPathTemp, fullPathSave, fullPathPriv); 
        }
        else
        {
            File.Move(fullPathTemp, fullPathSave);
        }
    }


    public static void SaveAs(string name)
    {
        PlayerPrefs.SetString("CurrentPlayer", name);
        Save();
    }

    public static void Save()
    {
        string name = PlayerPrefs.GetString("CurrentPlayer", "Player");
        Debug.Log("Save "+ name);
        // The producer is obtained here on the calling thread, and its text is produced later
        // inside the worker task.
        Save(name, GameSerializer.AsyncSerialize());
    }

    private static void Save(string name, Func<string> getSavedData)
    {
        // While a save for this name is still writing, keep the newest producer and let SaveLoging
        // start it when a result for this name arrives.
        if (saveTasks.TryGetValue(name, out System.Threading.Tasks.Task task) && task.IsCompleted == false)
        {
            Debug.Log("Save is delaued");
            needToSaveData[name] = getSavedData;
            return;
        }

        saveTasks[name] = System.Threading.Tasks.Task.Run(() => SaveHeavy(name, getSavedData));
    }

    /// <summary>
    /// Handles at most one queue entry per frame. Both failures and successes trigger a deferred
    /// save; if the failing task is still retrying, Save defers it again.
    /// </summary>
    private static IEnumerator SaveLoging()
    {
        while (true)
        {
            yield return null;
            if (gloabalExceptions.Count > 0)
            {
                if (gloabalExceptions.TryDequeue(out ExceptionContainer exceptionContaner))
                {
                    if (exceptionContaner.Exception == null)
                    {
                        Debug.Log("Save Ok " + exceptionContaner.SaveName);
                        SaveIfNeeded(exceptionContaner.SaveName);
                    }
                    else
                    {
                        Debug.Log("Save Not Ok " + exceptionContaner.SaveName);
                        Debug.LogException(exceptionContaner.Exception);
                        SaveIfNeeded(exceptionContaner.SaveName);
                    }
                }
            }
        }
    }

    private static void SaveHeavy(string name, Func<string> getFileText)
    {
        string fullPathSave = Path.Combine(fullPath, name + ".save");
        string fullPathPriv = Path.Combine(fullPath, name + ".priv");
        string fullPathTemp = Path.Combine(fullPath, Path.GetTempFileName());

        // Clears read-only flags so that Replace can overwrite both the save and its backup.
        TryRemoveReadOnlySetting(fullPathSave);
        TryRemoveReadOnlySetting(fullPathPriv);

        string text = getFileText();

        var writer = new StreamWriter(fullPathTemp);
        writer.Write(text);
        writer.Flush();
        writer.Close();

        // Makes up to 10 attempts 100 ms apart, about one second in all. After the tenth failure,
        // no success entry is queued.
        int attempts = 0;
        while (true)
        {
            try
            {
                if (File.Exists(fullPathSave))
                {
                    File.Replace(fullPathTemp, fullPathSave, fullPathPriv);
                }
                else
                {
                    File.Move(fullPathTemp, fullPathSave);
                }
            }
            catch (Exception e)
            {
                gloabalExceptions.Enqueue(new ExceptionContainer(e, name));
                if (++attempts == 10)
                {
                    return;
                }
                Thread.Sleep(100);
                continue;
            }

            break;
        }

        gloabalExceptions.Enqueue(new ExceptionContainer(null, name));
    }

    private static void SaveIfNeeded(string saveName)
    {
        if (needToSaveData.TryGetValue(saveName, out Func<string> getFileText))
        {
            Debug.Log("Needed Save");
            needToSaveData.Remove(saveName);
            Save(saveName, getFileText);
        }
    }

    private static void TryRemoveReadOnlySetting(string filePath)
    {
        if (!File.Exists(filePath)) 
            return;
        FileAttributes fileAttributes = File.GetAttributes(filePath);
        // Only the ReadOnly bit is cleared, and the other attributes are kept.
        if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
        {
            File.SetAttributes(filePath, fileAttributes & ~FileAttributes.ReadOnly);
            Debug.Log("The " + filePath + " file is no longer RO.");
        }
    }

    /// <summary>
    /// Lists the newest files first by creation time, without the .save extension; for example,
    /// "0.save" gives "0".
    /// </summary>
    public static string[] GetAllSavesName() => 
        Directory.EnumerateFiles(fullPath, "*.save")
            .OrderByDescending(f => File.GetCreationTime(f))
            .Select(f => Path.GetFileNameWithoutExtension(f)).ToArray();

    /// <summary>
    /// Returns true when the name contains none of the platform's invalid file-name characters, so
    /// an empty name also passes.
    /// </summary>
    public static bool IsValidName(string name) => name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;


    public static void SaveToFile(string fileName, string text) => 
        File.WriteAllText(Path.Combine(fullPath, fileName), text);


    public static string LoadFromFile(string fileName)
    {
        string filePath = Path.Combine(fullPath, fileName);
        // Returns null instead of throwing when the file is absent.
        if (!File.Exists(filePath)) 
            return null;

        return File.ReadAllText(filePath);
    }

    /// <summary>
    /// A null Exception marks a successful write.
    /// </summary>
    private struct ExceptionContainer
    {
        public Exception Exception;
        public string SaveName;

        public ExceptionContainer(Exception exception, string saveName)
        {
            Exception = exception;
            SaveName = saveName;
        }
    }

}
