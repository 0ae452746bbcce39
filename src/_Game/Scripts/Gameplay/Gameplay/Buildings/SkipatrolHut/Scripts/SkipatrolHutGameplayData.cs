/*
 * Holds a hut's open flag and worker efficiency, which is filled work slots over required workers;
 * two of three filled gives about 0.67.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

public class SkipatrolHutGameplayData  
{
  public bool IsOpen;
  internal SkipatrolHutScript Target
  {
    get;
    private set;
  }

  public SkipatrolHutGameplayData(SkipatrolHutScript a_target)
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
