/*
 * Button handler that loads the next scene through ProgressManager.LoadNextScene.
 */
using UnityEngine;
public class ButtonSceneMove : MonoBehaviour
{
    [SerializeField] string sceneName;
    public void Move()
    {
        ProgressManager.LoadNextScene();
    }
}
