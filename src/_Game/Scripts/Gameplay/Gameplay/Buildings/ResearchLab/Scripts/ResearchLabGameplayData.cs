/*
 * Holds a lab's open flag and derives worker efficiency as filled work slots over required
 * workers; for example, one of two slots filled gives 0.5.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class ResearchLabGameplayData  
{
  public bool IsOpen;
  public ResearchLabScript Target
  {
    get;
    private set;
  }

  public ResearchLabGameplayData(ResearchLabScript a_target)
  {
    Target = a_target;
  }
  public float EfficiencyRatio => WorkerEfficiencyRatio;

  public float WorkerEfficiencyRatio
  {
    get
    {
      if(Target.RuntimeData.WorkersCount == 0) return 1f;
      return (float)Target.WorkSlots.WorkersCount / (float)Target.RuntimeData.WorkersCount;
    }
  }
}
