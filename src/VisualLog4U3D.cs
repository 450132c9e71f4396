/*
 * Shows Unity log messages in an in-game IMGUI window. Awake registers HandleLog, which files each
 * message with its stack trace into one of three static lists. OnGUI draws either a small show
 * button or a draggable window. The window's toolbar picks a list, its upper pane lists that
 * list's messages, and its lower pane shows the stack trace of the message last clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class VisualLog4U3D : MonoBehaviour
{
    /// <summary>
    /// Static, so the entries are shared by every instance of the viewer.
    /// </summary>
    static List<StrPare> lst_log = new List<StrPare>();
    static List<StrPare> lst_warming = new List<StrPare>();
    static List<StrPare> lst_error = new List<StrPare>();

    bool show = true;

    public bool showLog=true;
    public bool showWarning = true;
    public bool showError = true;
    /// <summary>
    /// 开启日志存储文本
    /// </summary>
    public bool autoSave = false;
    public int MaxLine = 100;
    int index = 0;
    int lastIndex = 0;
    Vector2 scrollPos = Vector2.zero;
    Vector2 logScrollPos = Vector2.zero;
    Rect rootRect;
    string traceStr = string.Empty;

    List<StrPare> curLst;
    int w, h;

    static int rootW, rootH;


    private void Awake()
    {
        if (MaxLine > 999) MaxLine = 999;
        SetWHByScale(1, 1);
        Application.RegisterLogCallback(HandleLog);
        curLst = lst_log;

    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Log:
                // Each list keeps at most MaxLine entries, and the oldest are dropped first.
                addList(lst_log, new StrPare(logString, stackTrace), MaxLine);   break;

            case LogType.Warning:
                addList(lst_warming, new StrPare(logString, stackTrace), MaxLine); break;
            default:
                // Error, Assert and Exception messages all land in the error list.
                addList(lst_error, new StrPare(logString , stackTrace), MaxLine); break;
        }
    }

    private void OnGUI()
    {
        if (!show)
        {
            GUILayout.FlexibleSpace();
            if (GUILayout.Button("show", GUILayout.Width(Screen.width / 5), GUILayout.Height(Screen.height / 20)))
            {
                SwitchLog(true);
            }
            return;
        }

        rootRect = GUI.Window(0, rootRect, rootWinFunc, new GUIContent("VisualLog4U3D"));
    }

    /// <summary>
    /// 窗口单例
    /// </summary>
    /// <returns></returns>
    public VisualLog4U3D Get()
    {
        VisualLog4U3D log = FindObjectOfType<VisualLog4U3D>();
        if (log == null)
        {
            GameObject go = new GameObject("VisualLog4U3D");
            log = go.AddComponent<VisualLog4U3D>();
        }
        return log;
    }

    public void SwitchLog(bool on_off)
    {
        show = on_off;
    }
    public void SetWHByScale(float sx, float sy)
    {

        rootW = (int)(Screen.width * sx);
        rootH = (int)(Screen.height * sy);
        rootRect = new Rect(0, 0, rootW, rootH);

    }

    void rootWinFunc(int id)
    {
        GUI.BeginGroup(new Rect(10, 20, rootW - 20, rootH - 40));


        // w and h are set only while zero, so they keep the size from the first draw, and a later
        // SetWHByScale does not resize this inner layout. With a 1000 by 800 window, w is 980 and
        // h is 760: the toolbar is 828 wide and 76 high, C sits at x 828 and X at x 904.
        if (w == 0) w = rootW - 20;
        if (h == 0) h = rootH - 40;

        index = GUI.Toolbar(new Rect(0, 0, w - h / 5f, h / 10f), index, new string[] { "log_" + lst_log.Count, "warning_" + lst_warming.Count, "error_" + lst_error.Count });

        // Changing tabs clears the trace left over from the previous list.
        if (lastIndex != index)
        {
            traceStr = string.Empty;
            lastIndex = index;
            switch (index)
            {
                case 0:
                    curLst = lst_log;
                    break;
                case 1:
                    curLst = lst_warming;
                    break;
                case 2:
                    curLst = lst_error;
                    break;
            }
        }

        if (GUI.Button(new Rect(w - h / 5f, 0, h / 10f, h / 10f), "C"))
        {
            // Clears the static list itself, so those entries are gone for every instance.
            curLst.Clear();
            traceStr = string.Empty;
        }

        if (GUI.Button(new Rect((w-h/5f)+ h / 10f, 0, h / 10f, h / 10f), "X"))
        {
            SwitchLog(false);
        }


        // With h at 760, the message pane starts at y 86 and is 370 high, and the trace pane
        // starts at y 456 and is 304 high.
        GUI.BeginGroup(new Rect(0, h / 10f + 10, w, h / 2 - 10));

        logWinFunc(2, w, h);

        GUI.EndGroup();

        GUI.BeginGroup(new Rect(0, h / 10f * 6, w, h / 10f * 4));
        traceWinFunc(3, w, h);
        GUI.EndGroup();


        GUI.EndGroup();
        GUI.DragWindow(new Rect(0, 0, Screen.width - 10, Screen.height - 10));

    }

    void logWinFunc(int id, int w, int h)
    {
        // The content height uses integer h/20 while rows are placed at i*h/20f, so the view grows
        // by one row height per entry.
        logScrollPos = GUI.BeginScrollView(new Rect(0, 0, w, h / 2), logScrollPos, new Rect(0, 0, w, h / 20 * curLst.Count));
        for (int i = 0; i < curLst.Count; i++)
        {
            if (GUI.Button(new Rect(0, 0 + i * h / 20f, w - 20, h / 20f), i + " " + curLst[i].Str1))
            {
                traceStr = curLst[i].Str2;
            }
        }
        GUI.EndScrollView();
    }

    void traceWinFunc(int id, int w, int h)
    {
        scrollPos = GUI.BeginScrollView(new Rect(0, 0, w, h / 10f * 4), scrollPos, new Rect(0, 0, w, h));
        // The value returned by TextArea is not kept, so the trace text can be selected, but edits
        // vanish on the next frame.
        GUI.TextArea(new Rect(0, 0, w - 20, h), traceStr);
        GUI.EndScrollView();
    }



    class StrPare
    {
        public string Str1;
        public string Str2;

        public StrPare(string s1, string s2)
        {
            Str1 = s1;
            Str2 = s2;
        }

    }

    static void addList<T>(List<T> lst, T val, int maxCount)
    {
        // With maxCount 3 and three entries, one removal brings the count to 2 before the add.
        // maxCount must be at least 1 for this loop to end.
        while (lst.Count >= maxCount)
        {
            lst.RemoveAt(0);
        }
        lst.Add(val);
    }


}
