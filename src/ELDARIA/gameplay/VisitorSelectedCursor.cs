/*
 * Shows and hides a cursor object over a selected visitor with a grow-and-drop animation, then
 * adds a vertical wobble once the cursor is fully shown. Select and Deselect start coroutines that
 * move a shared progress value toward 1 or 0. Update places and scales the cursor from that
 * progress each frame.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class VisitorSelectedCursor : MonoBehaviour
{
    [TitleGroup("Setup")]
    public Transform CursorAnchor;
    public GameObject CursorObject;
    [TitleGroup("Animation")]
    public float WobblePeriod;
    public float WobbleAmplitude;
    public float CursorAppearDuration;
    public float CursorAppearOffset;

    bool m_visible = false;
    /// <summary>
    /// Appear progress, where 0 is hidden and 1 is fully shown; the coroutines move it and Update
    /// reads it.
    /// </summary>
    float m_appearTime;
    float m_wobbleStartTime;
    Coroutine m_routine;

    [Button]
    public void Select()
    {
        if (m_visible) return;
        m_visible = true;

        // Stopping the running coroutine lets the new one continue from the current progress, so a
        // Select during a hide reverses smoothly instead of jumping.
        if (m_routine != null)
            StopCoroutine(m_routine);

        m_routine = StartCoroutine(Show_Coroutine());
    }

    [Button]
    public void Deselect()
    {
        if (!m_visible) return;
        m_visible = false;

        if (m_routine != null)
            StopCoroutine(m_routine);

        m_routine = StartCoroutine(Hide_Coroutine());
    }

    public void Start()
    {
        m_visible = false;
        CursorObject.SetActive(false);
    }

    public void Update()
    {
        if (m_appearTime > 0f)
        {
            Vector3 offset = DORBEDEX.Unit.Wave(WobblePeriod, Time.time - m_wobbleStartTime) * WobbleAmplitude * Vector3.up;

            // The wobble is applied only once the cursor is fully shown.
            if (m_appearTime < 1f)
            {
                offset = Vector3.zero;
            }

            // At progress 0 the cursor sits CursorAppearOffset above the anchor at zero scale. At
            // 0.5 it is half that height above the anchor, at half size. At 1 it sits at the
            // anchor plus the wobble.
            CursorObject.transform.position = CursorAnchor.position + (1f - m_appearTime) * Vector3.up * CursorAppearOffset + (m_appearTime) * offset;
            CursorObject.transform.localScale = m_appearTime * Vector3.one;
        }
    }

    IEnumerator Show_Coroutine()
    {
        CursorObject.SetActive(true);
        while (m_appearTime < 1f)
        {
            m_appearTime = DORBEDEX.Unit.ProgressClamped(CursorAppearDuration, Time.deltaTime, m_appearTime);
            yield return null;
        }

        // The wobble phase starts from the moment the cursor finished appearing.
        m_wobbleStartTime = Time.time;
    }

    IEnumerator Hide_Coroutine()
    {
        while (m_appearTime > 0f)
        {
            m_appearTime = DORBEDEX.Unit.ProgressClamped(CursorAppearDuration, -Time.deltaTime, m_appearTime);
            yield return null;
        }
        CursorObject.SetActive(false);
    }
}
