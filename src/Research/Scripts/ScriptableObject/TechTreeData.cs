/*
 * Defines the tech-tree asset: research categories, each holding researchables with their grid
 * placement, plus the research queue limit, ages and specialities. A research's column and line
 * are sums of the Position values of the offset assets assigned to it, so placements can be built
 * from shared pieces. Availability is checked per research against the research itself, the
 * research service and the session's current age.
 */
using System;
using System.Collections.Generic;
using DORBEDEX;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "Snowtopia/Research/TechTreeData")]
public class TechTreeData : SerializedScriptableObject
{
	#region Embedded Classes
	[System.Serializable]
	public class TechTreePositionData
	{
		/// <summary>
		/// Sums the Position of every non-null column offset, so offsets of 2 and 3 give column 5
		/// and an empty array gives 0.
		/// </summary>
		public int Column
		{
			get
			{
				int result = 0;

				foreach (var position in Columns)
				{
					if (position != null)
					{
						result += position.Position;
					}
				}

				return result;
			}
		}

		public int Line
		{
			get
			{
				int result = 0;

				foreach (var position in Lines)
				{
					if (position != null)
					{
						result += position.Position;
					}
				}

				return result;
			}
		}

		#region Private Methods

		/// <summary>
		/// Odin calls this when Columns or Lines change in the inspector, refreshing the display
		/// string, e.g. "[5; 0]" when Lines is empty.
		/// </summary>
		private void ComputeInfo()
		{
			Position = $"[{Column}; {Line}]";
		}

		#endregion
		#region Facilitators

		/// <summary>
		/// Serialized only so the computed placement shows as read-only text in the inspector.
		/// </summary>
		[DisplayAsString]
		[SerializeField]
		string Position = "";

		[OnValueChanged("ComputeInfo")]
		public ATechTreePosition[] Columns = new ATechTreePosition[] { };

		[OnValueChanged("ComputeInfo")]
		public ATechTreePosition[] Lines = new ATechTreePosition[] { };

		#endregion
	}

    [System.Serializable]
    public class ResearchData
    {
		public Researchable Research;
		public TechTreePositionData Position = new TechTreePositionData();

		/// <summary>
		/// Checks run in order and the first failing one returns false: research set, research
		/// available, research service present, then the session age at least the research's age.
		/// </summary>
		public bool IsAvaibled
		{
			get
			{
				if(Research == null)
				{
					return false;
                }

				if(Research.IsAvaibled == false)
				{
					return false;
                }

				if(Game.ResearchService == null)
				{
					return false;
                }

				if(Game.GameplaySession.Age < Research.Age)
				{
					return false;
                }

				return true;
            }
		}
	}

	[System.Serializable]
	public class ResearchesData 
	{
		public string CategoryKey = "";
		internal string CategoryLocalized => LocalizationUtils.GetTranslation(CategoryKey);
		public List<ResearchData> Researchables = new List<ResearchData>();

		/// <summary>
		/// Linear scan comparing research references; returns false for an empty category.
		/// </summary>
		public bool Contain(Researchable a_research)
		{
			foreach(var research in Researchables)
			{
				if(research.Research == a_research)
				{
					return true;
                }
            }

			return false;
        }
    }
	#endregion

	#region Facilitators
	[Range(1, 10)]
	public int MaxResearchQueue = 4;
	[TitleGroup("Researches")]
	public List<ResearchesData> Researchables = new List<ResearchesData>();
	[TitleGroup("Ages")]
	public List<ResearchableAge> Ages = new List<ResearchableAge>();
	[TitleGroup("Specialities")]
	public List<ResearchableSpeciality> Specialities = new List<ResearchableSpeciality>();
    #endregion
}
