/*
 * Lists the screen resolutions that share the display's current refresh rate and applies the
 * chosen one, keeping its index and the fullscreen flag between calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResolutionController
{
    public List<Resolution> Resolutions => _resolutions;
    public int CurrentIndex => _currentIndex;

    private List<Resolution> _resolutions = new List<Resolution>();
    private bool isFullScreenMode;
    private int _currentIndex;
    public ResolutionController() 
    {      
        var resolutions = Screen.resolutions; 
        var refreshRate = Screen.currentResolution.refreshRateRatio;

        isFullScreenMode = Screen.fullScreen;
        
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].refreshRateRatio.value == refreshRate.value)
            {
                _resolutions.Add(resolutions[i]);

                // This marks the entry that matches the current window size; if none matches, the
                // index stays at 0.
                if(Screen.width == resolutions[i].width && Screen.height == resolutions[i].height)
                {
                    _currentIndex = _resolutions.Count - 1;
                }
            }
        }       
    }

    public void SetResolution(int index)
    {
        _currentIndex = index;
        Screen.SetResolution(_resolutions[_currentIndex].width,_resolutions[_currentIndex].height,isFullScreenMode);
    }

    public void SetFullScreen(bool isFull)
    {       
        isFullScreenMode = isFull;
        Resolution screenResolution;

        // Fullscreen uses the selected list entry, while windowed mode takes
        // Screen.currentResolution, which is the display mode rather than the window size.
        if (isFull)      
            screenResolution = _resolutions[_currentIndex];        
        else       
            screenResolution = Screen.currentResolution;
        
        Screen.SetResolution(screenResolution.width, screenResolution.height, isFull);
    }

    public List<string> GetListResolution()
    {
        var resolutions = new List<string>();

        foreach (var resultion in _resolutions)
        {
            // The strings follow the order of _resolutions, so an index picked from this list,
            // such as the one for "1920x1080", can be passed straight to SetResolution.
            resolutions.Add($"{resultion.width}x{resultion.height}"); 
        }

        return resolutions;
    }
}
