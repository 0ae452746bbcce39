using System;
using DORBEDEX.Unity;
using Sirenix.OdinInspector;
using UnityEngine;

// Root component of a building prefab or of a building placed in a level: its name, id and audio, and its controller once built
public class BuildingComponent : SerializedMonoBehaviour
{
    // Also the prefab's path under Resources/Buildings
    public string Name = "";

    [TitleGroup("Audio")]
    public IBuildingAudioSystem AudioSystem;

    // Set on buildings placed in a level; the controller's id once there is one
    [SerializeField]
    private Guid m_guid;

    public BuildingController Controller { get; set; }

    public string LocalizedName => LocalizationUtils.GetTranslation(Name);

    public Guid Guid
    {
        get
        {
            if (Controller != null)
            {
                return Controller.Guid;
            }
            if (m_guid == Guid.Empty)
            {
                m_guid = Guid.NewGuid();
            }
            return m_guid;
        }
    }
}
