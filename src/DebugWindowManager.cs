using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-game log window for testers: keeps the latest log lines and draws them while _showWindow
/// is on. It outlives scene loads; the restart paths destroy it with the other kept objects.
/// </summary>
public class DebugWindowManager : SingletonMonobehaviour<DebugWindowManager>
{
    [SerializeField]
    private bool _showWindow = false;
    [SerializeField]
    private int _maxLines = 30;

    private Queue<string> _lines = new Queue<string>();

    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
        Application.logMessageReceivedThreaded += OnLogMessage;
    }

    /// <summary>
    /// May run off the main thread, hence the lock.
    /// </summary>
    private void OnLogMessage(string logString, string stackTrace, LogType type)
    {
        lock (_lines)
        {
            _lines.Enqueue(type + ": " + logString);
            while (_lines.Count > _maxLines)
            {
                _lines.Dequeue();
            }
        }
    }

    private void OnGUI()
    {
        if (_showWindow)
        {
            lock (_lines)
            {
                GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Join("\n", _lines));
            }
        }
    }

    protected override void CleanUp()
    {
        Application.logMessageReceivedThreaded -= OnLogMessage;
    }
}
