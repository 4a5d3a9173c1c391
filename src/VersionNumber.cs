/*
 * Shows the application version followed by an optional suffix in a text label at start.
 */
using TMPro;
using UnityEngine;

public class VersionNumber : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI versionText;

    [SerializeField]
    private string appendix = "";
    
    private void Start()
    {
        versionText.text = Application.version + appendix;
    }
}
