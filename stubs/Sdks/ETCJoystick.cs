// Stands in for the EasyTouch Controls joystick (ETCJoystick): its two axes and the events it fires while pushed.
using System;
using UnityEngine;
using UnityEngine.Events;

public class ETCAxis
{
    public float axisValue;
}

// Pushed by the host (EngineHost.Joystick). While held it fires onMove every frame, and the onDown event of the dominant
// direction when that direction changes.
public class ETCJoystick : MonoBehaviour
{
    public ETCAxis axisX = new ETCAxis();
    public ETCAxis axisY = new ETCAxis();
    public UnityEvent onMoveStart = new UnityEvent();
    public UnityEvent onMove = new UnityEvent();
    public UnityEvent onMoveEnd = new UnityEvent();
    public UnityEvent onDownUp = new UnityEvent();
    public UnityEvent onDownDown = new UnityEvent();
    public UnityEvent onDownLeft = new UnityEvent();
    public UnityEvent onDownRight = new UnityEvent();
    bool m_Held;
    UnityEvent m_Direction;

    internal void Hold(float x, float y)
    {
        bool start = !m_Held;
        m_Held = true;
        axisX.axisValue = x;
        axisY.axisValue = y;
        if (start) onMoveStart.Invoke();
    }

    internal void Release()
    {
        axisX.axisValue = axisY.axisValue = 0f;
        m_Direction = null;
        if (!m_Held) return;
        m_Held = false;
        onMoveEnd.Invoke();
    }

    void Update()
    {
        if (!m_Held) return;
        onMove.Invoke();
        float x = axisX.axisValue, y = axisY.axisValue;
        UnityEvent d = Math.Abs(x) > Math.Abs(y) ? (x < 0 ? onDownLeft : onDownRight) : y > 0 ? onDownUp : y < 0 ? onDownDown : null;
        if (d == m_Direction) return;
        m_Direction = d;
        if (d != null) d.Invoke();
    }
}
