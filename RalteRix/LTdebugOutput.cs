/*
 * On-screen log console that hooks LTDebug's redirected output. It turns each message into a
 * timestamped, colour-tagged rich-text line, appends it to one Text component, and shows the
 * hidden view and its two buttons when a message arrives. The close button only hides the view
 * while the buffer keeps growing. The scroll button toggles whether the background image catches
 * pointer raycasts. The object survives scene loads, and OnDestroy removes the handler that Awake
 * adds.
 */
using LTDebug;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Debug = LTDebug.Debug;

public class LTdebugOutput : MonoBehaviour
{
    public GameObject m_CloseButton;
    public GameObject m_ScrollButton;
    public Text m_LogPrefeb;
    public Image m_LogBackground;
    public Text m_ScrollButtonText;
    StringBuilder logSB = new StringBuilder();

    void Awake()
    {
        Debug.isForbiddenLocal = true;
        Debug.RedirectOutPut += Debug_RedirectOutPut;
        HideLogView();
        Debug.RegistExceptionHandler();
        m_CloseButton.GetComponent<Button>().onClick.AddListener(CloseLog);
        m_ScrollButton.GetComponent<Button>().onClick.AddListener(SetScrollBuntton);

        // Kept across scene loads so that the log buffer and the event subscription persist.
        DontDestroyOnLoad(gameObject);
    }

    private void Debug_RedirectOutPut(string msg, LTDebug.Debug.DebugLevel type)
    {
        // Levels not listed in this switch add nothing to the view.
        switch (type)
        {
            case LTDebug.Debug.DebugLevel.INFO:
                AddLine("[INFO]" + msg, "lime");
                break;
            case LTDebug.Debug.DebugLevel.WARN:
                AddLine("[WARN]" + msg, "green");
                break;
            case LTDebug.Debug.DebugLevel.ERROR:
                AddLine("[ERRO]" + msg, "red");
                break;
            case LTDebug.Debug.DebugLevel.EXCEPTION:
                AddLine("[ECPT]" + msg, "black");
                break;
        }
    }

    void AddLine(string msg, string color)
    {
        string head = "[" + System.DateTime.Now.ToShortTimeString() + "] ";
        if (!m_LogPrefeb.gameObject.activeSelf)
        {
            m_LogPrefeb.gameObject.SetActive(true);
            m_CloseButton.SetActive(true);
            m_ScrollButton.SetActive(true);
        }
        // The line break goes before every entry except the first, so the text has no leading
        // blank line; for example, two INFO messages become two lines shaped like [time]
        // <color=lime>[INFO]msg</color>.
        if (logSB.Length == 0)
        {
            logSB.Append(head + "<color=" + color + ">" + msg + "</color>");
        }
        else
        {
            logSB.AppendLine();
            logSB.Append(head + "<color=" + color + ">" + msg + "</color>");
        }
        // The whole buffer is reassigned on every message. HideLogView only hides the view, so
        // reopening shows all earlier lines.
        m_LogPrefeb.text = logSB.ToString();
    }

    void HideLogView()
    {
        if (m_LogPrefeb.gameObject.activeSelf)
        {
            m_LogPrefeb.gameObject.SetActive(false);
            m_CloseButton.SetActive(false);
            m_ScrollButton.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Debug.RedirectOutPut -= Debug_RedirectOutPut;
    }

    public void CloseLog()
    {
        HideLogView();
    }

    public void SetScrollBuntton()
    {
        m_LogBackground.raycastTarget = !m_LogBackground.raycastTarget;
        m_ScrollButtonText.text = m_LogBackground.raycastTarget ? "屏蔽滑动" : "启用滑动";
    }
}
