/*
 * Displays one kind of notification and stacks any number of its instances behind a single widget.
 * Inflate stores the NotificationData, rewires the close and body buttons, and calls Build to fill
 * the text, colors and icons. AddNotification and RemoveNotification keep the instance list. They
 * call Show when the first instance arrives and Hide when the list empties, and these set State to
 * 1 or 0. Every frame, Update sizes the animated layout from the content height times
 * m_HeightRatio, and fills the gauge from the newest instance's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NotificationWidget : MonoBehaviour
{
    [SerializeField] private Image m_Background;
    [SerializeField] private TextMeshProUGUI m_Text;

    [SerializeField] private Button m_CloseButton;
    [SerializeField] private Button m_GlobalButton;

    [SerializeField] private Image m_FillImage;

    [Header("General")]
    [SerializeField] private NotificationIconWidget[] m_IconWidgets = new NotificationIconWidget[0];
    /// <summary>
    /// Fraction of the content height given to the animated layout; below 1 the content layout is
    /// taken out of layout calculation.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)] private float m_HeightRatio = 1.0f;

    [Header("Animation")]
    [SerializeField] private LayoutElement m_AnimatedLayout;
    [SerializeField] private RectTransform m_ContentReference;
    [SerializeField] private LayoutElement m_ContentLayout;
    [SerializeField] private Animator m_AnimationController;

    [Header("Instances")]
    [SerializeField] private GameObject m_SingleInstanceGameObject;
    [SerializeField] private GameObject m_MultipleInstancesGameObject;
    [SerializeField] private TextMeshProUGUI m_InstancesCountText;

    #region Events
    /// <summary>
    /// The close button only reports this widget here; removing instances is left to whoever
    /// handles the callback.
    /// </summary>
    internal Action<NotificationWidget> OnCloseNotificationCallback;
    internal Action<NotificationInstanceData> OnClickNotificationCallback;
    #endregion

    #region Build
    public NotificationData Data { get; private set; }
    /// <summary>
    /// -1 until Show or Hide is first called, then 1 after Show and 0 after Hide.
    /// </summary>
    public int State { get; private set; } = -1;

    public void Inflate(NotificationData a_data)
    {
        Data = a_data;

        // Listeners are cleared first so inflating the same widget again does not stack handlers.
        m_CloseButton.onClick.RemoveAllListeners();
        m_CloseButton.onClick.AddListener(() =>
        {
            OnCloseNotificationCallback?.Invoke(this);
        });

        m_GlobalButton.onClick.RemoveAllListeners();
        m_GlobalButton.onClick.AddListener(() =>
        {
            // Body clicks cycle through instances: with 3 instances, successive clicks report
            // indices 0, 1, 2, 0. The index also wraps when removals have shrunk the list below
            // it.
            if (m_instances.Count == 0)
            {
                return;
            }
            if (m_currentInstanceIndex >= m_instances.Count)
            {
                m_currentInstanceIndex = 0;
            }

            var instance = m_instances[m_currentInstanceIndex];
            m_currentInstanceIndex++;

            OnClickNotificationCallback?.Invoke(instance);
        });

        Build();
    }

    public void Show()
    {
        // State changes even when no Animator is assigned; only the trigger is skipped.
        State = 1;
        if (m_AnimationController != null)
        {
            m_AnimationController.SetTrigger("Show");
        }
    }

    public void Hide()
    {
        State = 0;
        if (m_AnimationController != null)
        {
            m_AnimationController.SetTrigger("Hide");
        }
    }

    public void UpdateInstancesCount()
    {
        // Zero or one instance shows the single layout; two or more show the multiple layout with
        // the count.
        m_SingleInstanceGameObject.SetActive(m_instances.Count <= 1);
        m_MultipleInstancesGameObject.SetActive(m_instances.Count > 1);
        m_InstancesCountText.text = string.Format("{0}", m_instances.Count);
    }

    public void Build()
    {
        // Nothing happens before Inflate has supplied data.
        if (Data == null)
        {
            return;
        }

        // The gauge starts empty; Update overwrites it as soon as an instance exists.
        m_FillImage.fillAmount = 0.0f;
        // The text is produced by calling ValueKey at build time, so it reflects values at that
        // moment.
        m_Text.text = Data.ValueKey.Invoke();
        m_Background.color = Data.Properties.Type.BackgroundColor;
        foreach (var widget in m_IconWidgets)
        {
            widget.Inflate(Data.Properties.Icon, Data.Properties.Type.IconBackgroundColor);
        }

        m_CloseButton.gameObject.SetActive(Data.Properties.HasCloseOption);

        UpdateInstancesCount();
    }

    private void Update()
    {
        var height = m_ContentReference.rect.height * m_HeightRatio;

        // Setting both min and preferred height pins the element; e.g. content 80 high with ratio
        // 0.5 gives 40.
        m_AnimatedLayout.minHeight = m_AnimatedLayout.preferredHeight = height;

        m_ContentLayout.ignoreLayout = m_HeightRatio < 1.0f;

        if (Instances.Count > 0)
        {
            // The last instance in the list, the most recently added, drives the fill.
            m_FillImage.fillAmount = Instances[Instances.Count - 1].LifeTimeNormalized;
        }
    }
    #endregion

    #region Instances management
    public ReadOnlyCollection<NotificationInstanceData> Instances => m_instances.AsReadOnly();
    private List<NotificationInstanceData> m_instances = new List<NotificationInstanceData>();
    private int m_currentInstanceIndex = 0;

    /// <summary>
    /// Duplicates are not checked. Show runs only when the list goes from empty to one instance.
    /// The instance is flagged active, and its Id is returned.
    /// </summary>
    public int AddNotification(NotificationInstanceData a_instanceData)
    {
        m_instances.Add(a_instanceData);

        UpdateInstancesCount();

        if (m_instances.Count == 1)
        {
            Show();
        }

        a_instanceData.IsActive = true;

        return a_instanceData.Id;
    }

    public void RemoveNotification(NotificationInstanceData a_instanceData)
    {
        // Removing an instance not in the list changes nothing, but Hide still runs if the list is
        // empty.
        m_instances.Remove(a_instanceData);

        UpdateInstancesCount();

        if (IsEmpty)
        {
            Hide();
        }
    }

    public void RemoveAllNotifications()
    {
        m_instances.Clear();

        UpdateInstancesCount();

        // Hides unconditionally, even if already empty.
        Hide();
    }

    public bool IsEmpty => m_instances.Count == 0;

    /// <summary>
    /// Linear search by instance Id.
    /// </summary>
    public bool Contain(int a_id)
    {
        for (int i = 0; i < m_instances.Count; ++i)
        {
            if (m_instances[i].Id == a_id)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
