/*
 * Keeps the first instance as a singleton and destroys the objects of later duplicates. Save
 * starts ProfileManager.Save, which hands the file write to a background task, and then yields.
 */
using System.Threading.Tasks;
using UnityEngine;

public class AsynSaveLoad : MonoBehaviour
{
    public static AsynSaveLoad Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Save() => AsynSave();

    public async void AsynSave()
    {
        ProfileManager.Save();

        await System.Threading.Tasks.Task.Yield();
    }
}
