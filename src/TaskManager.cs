/*
 * Activates task lines, creates a view for each from a prefab and tracks which lines run in this
 * scene. Progress indices sit in a static dictionary that outlives the manager, read and written
 * through TaskLine's index property and exposed to saving through SaveLoadedMediator.
 */
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System;
using System.Linq;

public class TaskManager : SerializedMonoBehaviour
{
    public static TaskManager Instance;
    private List<TaskLine> activeTaskLines = new List<TaskLine>();
    private static Dictionary<TaskLine, int> globalTaskLines = new Dictionary<TaskLine, int>();

    [SerializeField] private TaskView taskVeiwPrefab;
    
    public HeartBuildingsController heartBuildingsController;

    public static int TaskIndexGet(TaskLine taskLine)
    {
        return !globalTaskLines.ContainsKey(taskLine) ? 0 : globalTaskLines[taskLine];
    }

	public static int TaskIndexSet(TaskLine taskLine, int value)
	{
		return globalTaskLines[taskLine] = value;
	}

    public static bool IsTaskLineActive(TaskLine taskLine) => globalTaskLines.ContainsKey(taskLine);

    private void Awake()
    {
        Instance = this;
    }

    public IEnumerator LateStart(bool isLoad)
    {
        yield return null;
        yield return null;
        yield return null;

        // ToList copies the keys so the loop is not affected when starting a line writes to the
        // dictionary.
        foreach (var li in globalTaskLines.Keys.ToList())
        {
            if (li.GetTaskIndex() >= 0)
            {
                ActivateTaskLine(li, isLoad);
            }
        }
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
        Instance = null;
        activeTaskLines.ForEach(t => t.Reset());
        // Only global lines keep their progress past the manager's destruction; others start again
        // from 0 next time.
        globalTaskLines = globalTaskLines.Where(t => t.Key.IsGlobal).ToDictionary((t) => t.Key, (t) => t.Value);
    }

    internal void TaskComplete(Task task)
    {
    }

    public void TryActivateTaskLine(TaskLine newLine)
    {
        // Does nothing for a line recorded with index 0 or more, including finished lines at
        // 100000; otherwise it records index 0, starts the line and plays the quest sound.
        if (globalTaskLines.TryGetValue(newLine, out int index) && index >= 0) return;
        {
            globalTaskLines[newLine] = 0;
            ActivateTaskLine(newLine);
            SoundController.QuestSfx();
        }
    }

    private void ActivateTaskLine(TaskLine newLine, bool isLoad = false)
    {
        // Prevents a second view for a line already running in this scene.
        if (activeTaskLines.Contains(newLine)) return;
        activeTaskLines.Add(newLine);
        newLine.StartTaskLine(Instantiate(taskVeiwPrefab, transform), isLoad);
    }

    public void TryCompleteTaskLine(TaskLine taskLine)
    {
        if (activeTaskLines.Contains(taskLine))
        {
            activeTaskLines.Remove(taskLine);
        }
    }

    public static ISaveLoaded GetSaveLoadedMediator() => new SaveLoadedMediator();

    private class SaveLoadedMediator : ISaveLoaded, ISimpleCollection<KeyValuePair<TaskLine, int>>
    {
		private static string name = nameof(TaskManager);

		public IEnumerable<SaveLoader> GetSaveLoaders()
        {
            yield return new SaveLoaderValue<TaskLine, int>(name + "TaskLine", this);
        }

        public void OnLoaded()
        {          
		}

		public void Set(IEnumerable<KeyValuePair<TaskLine, int>> collection)
		{
			// Loading replaces the whole table with a copy of the saved pairs.
			globalTaskLines = new Dictionary<TaskLine, int>(collection);
		}

		public IEnumerable<KeyValuePair<TaskLine, int>> Get() => globalTaskLines;

	}

    private void CompleteAllTasks()
    {
        // Iterates a copy because each CompleteTaskLine removes its line from activeTaskLines
        // through TryCompleteTaskLine.
        foreach (var line in activeTaskLines.ToArray())
        {
            line.CompleteTaskLine();
        }
    }
}
