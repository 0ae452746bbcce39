/*
 * Lays out a row of sign widgets centred on this object, taking them from a pool that all
 * controllers share through static dictionaries. Register gets a pooled or new instance through
 * GetSign and SignData.Take, adds it to this controller's list and lays out the row again.
 * Unregister returns the instance through Release and hides it. Instances are known by
 * counter-made string ids, and "-1" means no sign.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;
using System;

public class SignsController : MonoBehaviour
{
	[SerializeField]
	private float spacing = 1;

	/// <summary>
	/// Shared by every controller, so ids run "1", "2", ... across all of them.
	/// </summary>
	private static int m_InstancesCounter = 0;
	/// <summary>
	/// Idle instances per model Guid; m_Instances holds the ones in use, by instance id.
	/// </summary>
	private static Dictionary<Guid, List<SignData>> m_Pool = new Dictionary<Guid, List<SignData>>();
	private static Dictionary<string, SignData> m_Instances = new Dictionary<string, SignData>();
	private List<SignData> m_Signs = new List<SignData>();

	//------------------------------------------------------------------
	private class SignData
	{
		public SignWidget Widget { get; private set; }
		public Guid ModelId { get; private set; }
		public string InstanceId { get; private set; }
		public bool IsValid { get => Widget != null; }

		public SignData(SignWidget a_model, string a_instanceId, Transform a_root = null)
		{
			Widget = Instantiate(a_model, a_root);
			ModelId = a_model.Id;
			InstanceId = a_instanceId;
		}
		public SignData Take(Transform a_root)
		{
			// Passing false drops the world position, and UpdatePositions then sets the local x.
			Widget.transform.SetParent(a_root, false);
			if (m_Pool.ContainsKey(Widget.Id) && m_Pool[Widget.Id].Contains(this))
			{
				m_Pool[Widget.Id].Remove(this);
			}
			m_Instances.Add(InstanceId, this);
			return this;
		}
		public void Release()
		{
			if (m_Instances.ContainsKey(InstanceId))
			{
				m_Instances.Remove(InstanceId);
			}
			m_Pool[Widget.Id].Add(this);
		}
	}

	private static string GenerateUniqueId()
	{
		m_InstancesCounter++;
		return m_InstancesCounter.ToString();
	}

	private static SignData GetSign(SignWidget a_model, Transform a_root)
	{
		if (!m_Pool.ContainsKey(a_model.Id))
		{
			m_Pool.Add(a_model.Id, new List<SignData>());
		}

		// To avoid destroyed instances
		for (int i = m_Pool[a_model.Id].Count - 1; i >= 0; i--)
		{
			// IsValid relies on Unity's == null being true for destroyed objects; walking
			// backwards keeps RemoveAt from skipping entries.
			if (!m_Pool[a_model.Id][i].IsValid)
			{
				m_Pool[a_model.Id].RemoveAt(i);
			}
		}

		if (m_Pool[a_model.Id].Count > 0)
		{
			return m_Pool[a_model.Id][0].Take(a_root);
		}

		// Instantiated at the scene root, then Take moves it under a_root.
		return new SignData(a_model, GenerateUniqueId()).Take(a_root);
	}

	public SignWidget GetSignInstance(string a_id)
	{
		for (int i = 0; i < m_Signs.Count; i++)
		{
			if (m_Signs[i].InstanceId.CompareTo(a_id) == 0) return m_Signs[i].Widget;
		}
		return null;
	}

	/// <summary>
	/// Each model Id has at most one instance per controller: if one is already shown, its id is
	/// returned and the row is not laid out again.
	/// </summary>
	public string Register(SignWidget a_sign, Transform a_root)
	{
		SignData order = null;
		for (int i = 0; i < m_Signs.Count; i++)
		{
			if (m_Signs[i].Widget.Id == a_sign.Id)
			{
				order = m_Signs[i];
			}
		}
		if (order == null)
		{
			order = GetSign(a_sign, a_root);
			m_Signs.Add(order);
			order.Widget.gameObject.SetActive(true);
			UpdatePositions();
		}
		return order != null ? order.InstanceId : "-1";
	}

	public void Unregister(string a_id)
	{
		// "-1" is the empty id that SignHolder keeps when it has no sign.
		if (string.Compare(a_id, "-1") == 0) return;
		for (int i = m_Signs.Count - 1; i >= 0; i--)
		{
			if (m_Signs[i].InstanceId.CompareTo(a_id) == 0)
			{
				m_Signs[i].Release();
				m_Signs[i].Widget.gameObject.SetActive(false);
				m_Signs.RemoveAt(i);
				UpdatePositions();
			}
		}
	}

	/// <summary>
	/// Centres the row on x = 0 in the parent's local space, with each widget's origin at the
	/// middle of its width. E.g. widths 2 and 4 with spacing 1: totalWidth is 7, xOffset starts at
	/// -3.5, the first centre is -2.5, then xOffset goes to -1.5 + 1 = -0.5, the second centre is
	/// 1.5, and the row ends at 3.5. Only x changes.
	/// </summary>
	private void UpdatePositions()
	{
		float totalWidth = 0f;

		// Descending order puts the highest priority first, at the most negative x.
		m_Signs = m_Signs.OrderByDescending(x => x.Widget.Priority).ToList();

		for (int i = 0; i < m_Signs.Count; i++)
		{
			if (i > 0)
				totalWidth += spacing;

			totalWidth += m_Signs[i].Widget.BottomRight.localPosition.x - m_Signs[i].Widget.Topeft.localPosition.x;
		}

		float xOffset = -(totalWidth / 2);

		for (int i = 0; i < m_Signs.Count; i++)
		{
			if (i > 0)
				xOffset += spacing;

			float width = (m_Signs[i].Widget.BottomRight.localPosition.x - m_Signs[i].Widget.Topeft.localPosition.x) / 2;
			m_Signs[i].Widget.transform.localPosition = new Vector3(xOffset + width, m_Signs[i].Widget.transform.localPosition.y, m_Signs[i].Widget.transform.localPosition.z);
			xOffset += m_Signs[i].Widget.BottomRight.localPosition.x - m_Signs[i].Widget.Topeft.localPosition.x;
		}
	}
}
