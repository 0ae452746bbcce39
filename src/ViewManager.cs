/*
 * Asset that holds the three system views and forwards begin, update, end and gizmo calls to them.
 * OnEnable rebuilds Views from the serialized fields in a fixed order: navigation, audio,
 * visitors. Each forwarding loop skips empty slots, so an unassigned view is simply left out.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Views/#ViewManager")]
public class ViewManager : SerializedScriptableObject
{
    [HideInInspector]
    public ISystemView[] Views;

    public NavigationView NavigationView;
    public AudioSystemView AudioSystemView;
    public VisitorsView VisitorsView;

    /// <summary>
    /// Runs when the asset is loaded or enabled, so changes to the three fields only reach Views
    /// once it runs again.
    /// </summary>
    void OnEnable()
    {
        Views = new ISystemView[] {
            NavigationView,
            AudioSystemView,
            VisitorsView
        };
    }

    public void BeginViews()
    {
        for (int i = 0; i < Views.Length; ++i)
        {
            if (Views[i] != null)
            {
                Views[i].OnBegin();
            }
        }
    }

    public void UpdateViews()
    {
        for (int i = 0; i < Views.Length; ++i)
        {
            if (Views[i] != null)
            {
                Views[i].OnUpdate();
            }
        }
    }

    public void EndViews()
    {
        for (int i = 0; i < Views.Length; ++i)
        {
            if (Views[i] != null)
            {
                Views[i].OnEnd();
            }
        }
    }

    public void OnGizmosViews()
    {
        for (int i = 0; i < Views.Length; ++i)
        {
            if (Views[i] != null)
            {
                Views[i].OnDrawGizmos();
            }
        }
    }
}
